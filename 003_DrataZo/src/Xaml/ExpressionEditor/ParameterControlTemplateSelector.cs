/*
 * Picks the DataTemplate for a path item by looking up a named resource on the enclosing
 * ParameterControl. It starts from "InvalidTemplate" and switches to a kind-specific template only
 * when the item is one of the four path kinds with a non-null Target. The checks run in order, so
 * a later match overrides an earlier one.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.Utility;

namespace DrataZo.Xaml.ExpressionEditor
{
    public class ParameterControlTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Templates are resolved from this ancestor's Resources, so the selector depends on
            // being used inside a ParameterControl.
            var parentItem = container.GetVisualParent<ParameterControl>();

            var template = parentItem.Resources["InvalidTemplate"];

            if (item is PathTree.LongFormPath && (item as PathTree.LongFormPath).Target != null)
            {
                template = parentItem.Resources["LongFormPathTemplate"];
            }

            if (item is PathTree.LayerAttributePath && (item as PathTree.LayerAttributePath).Target != null)
            {
                template = parentItem.Resources["LayerAttributePathTemplate"];
            }

            if (item is PathTree.ShortFormPath && (item as PathTree.ShortFormPath).Target != null)
            {
                template = parentItem.Resources["ShortFormPathTemplate"];
            }

            if (item is PathTree.TableFormPath && (item as PathTree.TableFormPath).Target != null)
            {
                template = parentItem.Resources["TableFormPathTemplate"];
            }
            // The "as" cast yields null if the found resource is not a DataTemplate.
            return template as DataTemplate;
        }
    }
}
