using System.ComponentModel;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// An object that tells before and after each of its properties changes.
    /// </summary>
    public interface IHasProperties : INotifyPropertyChanging, INotifyPropertyChanged
    {
    }
}
