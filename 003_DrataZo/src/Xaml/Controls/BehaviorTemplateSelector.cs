/*
 * Chooses the keyed HierarchicalDataTemplate for each row of the behavior tree from the item's
 * view-model type and, for behavior models, also from their BehaviorType, looking the key up from
 * the container's resources. Each time it picks a template for a behavior or condition model
 * inside a TreeListViewItem, it also stores that container in the model's TreeViewItemParent.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.Xaml.Controls
{
    public class BehaviorTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            
            // A null item, or a container that is not a FrameworkElement, yields null, since
            // FindResource needs an element to search from. Item types not listed in the switch
            // also fall through to the final null.
            if (container is FrameworkElement element && item != null)
            {
                switch (item)
                {
                    case BehaviorViewModel model:
                        {
                            // The container is recorded before the template is picked, so it is
                            // stored even when Type matches no case and null is returned.
                            if (container is TreeListViewItem)
                            {
                                model.TreeViewItemParent = container as TreeListViewItem;
                            }
                            // Behavior and Note share one template, and any unlisted Type gives
                            // null. FindResource throws when a key is not found, and the as-cast
                            // gives null when the resource is not a HierarchicalDataTemplate.
                            return model.Type switch
                            {
                                BehaviorType.Behavior or BehaviorType.Note => element.FindResource("BehaviorTemplate") as HierarchicalDataTemplate,
                                BehaviorType.Group => element.FindResource("GroupTemplate") as HierarchicalDataTemplate,
                                BehaviorType.Timer => element.FindResource("TimerTemplate") as HierarchicalDataTemplate,
                                BehaviorType.Rule => element.FindResource("RuleTemplate") as HierarchicalDataTemplate,
                                BehaviorType.Loop => element.FindResource("LoopTemplate") as HierarchicalDataTemplate,
                                BehaviorType.LoopOverTable => element.FindResource("LoopOverTableTemplate") as HierarchicalDataTemplate,
                                _ => null,
                            };//switch
                        }
                    case BehaviorHeaderViewModel _:
                        return element.FindResource("BehaviorHeaderTemplate") as HierarchicalDataTemplate;
                    case ConditionViewModel conditionModel:
                        {
                            if (container is TreeListViewItem)
                            {
                                conditionModel.TreeViewItemParent = container as TreeListViewItem;
                            }
                            return element.FindResource("ConditionTemplate") as HierarchicalDataTemplate;
                        }
                    case ConditionHeaderViewModel _:
                        return element.FindResource("ConditionHeaderTemplate") as HierarchicalDataTemplate;
                    case ConditionDropLabelViewModel _:
                        return element.FindResource("ConditionDropLabelTemplate") as HierarchicalDataTemplate;
                    case BehaviorDropLabelViewModel _:
                        return element.FindResource("BehaviorDropLabelTemplate") as HierarchicalDataTemplate;
                }//switch
            }
            return null;
        }
    }
}
