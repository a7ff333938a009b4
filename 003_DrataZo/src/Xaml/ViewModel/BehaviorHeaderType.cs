/*
 * Two header kinds, Do and Else; Do has the value zero.
 */
namespace DrataZo.Xaml.ViewModel
{
    public enum BehaviorHeaderType
    {
        Do,
        Else
    }
}
