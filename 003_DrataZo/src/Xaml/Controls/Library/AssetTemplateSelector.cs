/*
 * Chooses how a game resource item is drawn: the item's runtime type (image, music, sound or font)
 * picks the template family, and the name of the ListBox holding it picks list or grid layout.
 * Templates are looked up by key in the application's resource dictionary.
 */
namespace DrataZo.Xaml.Controls.Library
{
    using System.Windows;
    using System.Windows.Controls;

    using DrataZo.GameObjects.Resources;

    using DrataZo.Utility;

    public class AssetTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container is the generated item element, so its ListBox ancestor is the view
            // hosting the item; only that ListBox's name is used.
            System.Windows.Controls.ListBox parentListBox = UtilityMethods.GetVisualParent<ListBox>(container);
            // An exact, case-sensitive match selects list templates; any other name falls to grid
            // ones, so a MusicResource gives "MusicResourceListTemplate" here but
            // "MusicResourceGridTemplate" elsewhere.
            if (parentListBox.Name == "MediaListView")
            {
                if (item is ImageResource)
                {
                    // The as cast yields null if the resource under this key is not a
                    // DataTemplate.
                    return Application.Current.Resources["ImageResourceListTemplate"] as DataTemplate;
                }
                else if (item is MusicResource)
                {
                    return Application.Current.Resources["MusicResourceListTemplate"] as DataTemplate;
                }
                else if (item is SoundResource)
                {
                    return Application.Current.Resources["SoundResourceListTemplate"] as DataTemplate;
                }
                else if (item is FontResource)
                {
                    return Application.Current.Resources["FontResourceListTemplate"] as DataTemplate;
                }
            }

            else
            {
                if (item is ImageResource)
                {
                    return Application.Current.Resources["ImageResourceGridTemplate"] as DataTemplate;
                }
                else if (item is MusicResource)
                {
                    return Application.Current.Resources["MusicResourceGridTemplate"] as DataTemplate;
                }
                else if (item is SoundResource)
                {
                    return Application.Current.Resources["SoundResourceGridTemplate"] as DataTemplate;
                }
                else if (item is FontResource)
                {
                    return Application.Current.Resources["FontResourceGridTemplate"] as DataTemplate;
                }
            }

            // Reached for a null item or any type other than the four, returning null so no
            // template is selected.
            return null;
        }
    }

}
