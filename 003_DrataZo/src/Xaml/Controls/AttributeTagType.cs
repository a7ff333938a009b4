/*
 * Two tag scopes: ProjectActorTags is set to zero, and ActorTags follows as one.
 */
namespace DrataZo.Xaml.Controls
{
    public enum AttributeTagType
    {
        ProjectActorTags = 0,
        ActorTags,
    }
}
