/*
 * Chooses the drag template for an item by its runtime type, looking each template up by key in
 * the application's resources. Tests run top to bottom, so an item that would pass several gets
 * the template of the first. Behaviors and behavior view models are further split by the string in
 * their Info.Type, compared with the names of UXInfoType members.
 */
using System.Windows;
using System.Windows.Controls;

using DrataZo.GameObjects;
using DrataZo.GameObjects.Behaviors;
using DrataZo.Tables;
using DrataZo.GameObjects.Resources;
using DrataZo.Xaml.ViewModel;
using DrataZo.Xaml.ViewModel.Library;

namespace DrataZo.Xaml.Adorners
{
    public class AdornerTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The as cast yields null when the resource is not a DataTemplate, and a null result
            // means no template is applied.
            if (item is Layer)
                return Application.Current.Resources["LayerDragTemplate"] as DataTemplate;
            else if (item is TableWrapper)
                return Application.Current.Resources["TableTemplate"] as DataTemplate;            
            else if (item is Actor)
                return Application.Current.Resources["ActorDragTemplate"] as DataTemplate;
            else if (item is ActorViewModel)
                return Application.Current.Resources["ActorViewDragTemplate"] as DataTemplate;
            else if (item is ActorTagViewModel)
                return Application.Current.Resources["ActorTagViewDragTemplate"] as DataTemplate;
            else if (item is string)
                return Application.Current.Resources["FileNameWImageDragTemplate"] as DataTemplate;
            else if (item is string[])
                return Application.Current.Resources["FileDropImageDragTemplate"] as DataTemplate;
            else if (item is ImageResource)
                return Application.Current.Resources["ImageDragTemplate"] as DataTemplate;
            else if (item is SoundResource)
                return Application.Current.Resources["SoundDragTemplate"] as DataTemplate;
            else if (item is MusicResource)
                return Application.Current.Resources["MusicDragTemplate"] as DataTemplate;
            else if (item is FontResource)
                return Application.Current.Resources["FontDragTemplate"] as DataTemplate;
            else if (item is DrataZo.GameObjects.Behaviors.Condition)
                return Application.Current.Resources["ConditionDragTemplate"] as DataTemplate;
            else if (item is ConditionViewModel)
                return Application.Current.Resources["ConditionViewModelDragTemplate"] as DataTemplate;
            else if (item is Scene)
                return Application.Current.Resources["SceneDragTemplate"] as DataTemplate;
            else if (item is Behavior)
            {
                // A null type is handled like Persistent; any other unmatched value falls through
                // to the final null.
                string type = ((Behavior)item).Info.Type;
                if (type == UXInfoType.Action.ToString())
                    return Application.Current.Resources["ActionDragTemplate"] as DataTemplate;
                else if (type == UXInfoType.Function.ToString())
                    return Application.Current.Resources["FunctionDragTemplate"] as DataTemplate;
                else if (type == UXInfoType.Persistent.ToString() || type == null)
                    return Application.Current.Resources["BehaviorDragTemplate"] as DataTemplate;
                else if (type == UXInfoType.Block.ToString())
                    return Application.Current.Resources["GroupDragTemplate"] as DataTemplate;
            }
            else if (item is BehaviorViewModel)
            {
                // Unlike the branch above there is no Function case, so a Function view model,
                // like any other unmatched type, gets no template.
                string type = ((BehaviorViewModel)item).Behavior.Info.Type;
                if (type == UXInfoType.Action.ToString())
                    return Application.Current.Resources["ActionViewModelDragTemplate"] as DataTemplate;
                else if (type == UXInfoType.Persistent.ToString() || type == null)
                    return Application.Current.Resources["BehaviorViewModelDragTemplate"] as DataTemplate;
                else if (type == UXInfoType.Block.ToString())
                    return Application.Current.Resources["GroupViewModelDragTemplate"] as DataTemplate;
            }
            else if (item is System.Collections.Generic.List<Resource>)
                return Application.Current.Resources["ResourceListTemplate"] as DataTemplate;

            // Reached for items of any unlisted type and for behavior types that none of the
            // branches match.
            return null;
        }
    }
}
