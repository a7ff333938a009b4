/*
 * Turns an object's size and centre position into a Canvas offset for its top or left edge. Values
 * arrive in pairs, and the second value of a pair is used only when the first is null or unset:
 * height comes from slots 0 and 1, width from 2 and 3, x from 4 and 5, and y from 6 and 7. A pair
 * with neither value set counts as 0. As a side effect, the converter also resizes the editor
 * representation of the Actor in slot 8.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using DrataZo.GameObjects;

namespace DrataZo.Xaml.Controls
{
    public class AttributesToCanvasPositionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double height = 0.0;
            if(values[0] == null || values[0] == DependencyProperty.UnsetValue)
            {
                if(values[1] != null && values[1] != DependencyProperty.UnsetValue)
                {
                    height = (double)values[1];
                }
            }
            else
            {
                height = (double)values[0];
            }
            
            double width = 0.0;
            if(values[2] == null || values[2] == DependencyProperty.UnsetValue)
            {
                if(values[3] != null && values[3] != DependencyProperty.UnsetValue)
                {
                    width = (double)values[3];
                }
            }
            else
            {
                width = (double)values[2];
            }
            

            double x = 0.0;
            if(values[4] == null || values[4] == DependencyProperty.UnsetValue)
            {
                if (values[5] != null && values[5] != DependencyProperty.UnsetValue)
                {
                    x = (double)values[5];
                }
            }
            else
            {
                x = (double)values[4];
            }
            
            double y = 0.0;
            if(values[6] == null || values[6] == DependencyProperty.UnsetValue)
            {
                if(values[7] != null && values[7] != DependencyProperty.UnsetValue)
                {
                    y = (double)values[7];
                }
            }
            else
            {
                y = (double)values[6];
            }
            // An Actor in slot 8 has its lines and arm node margin ratio updated on every
            // evaluation, so the resize follows each re-evaluation of the binding.
            Actor _actor = values[8] as Actor;
            if (_actor != null && _actor.SceneEditorRepresentation != null)
            {
                _actor.SceneEditorRepresentation.ResizeLines(height, width);
                _actor.SceneEditorRepresentation.ConstrainArmNodeMarginRatio(width);
            }
            // x and y are treated as the centre: with y 100 and height 40, "top" returns 80, and
            // any other parameter returns 0.
            if (parameter as string == "top")
            {
                return (y - (height / 2));
            }
            else if (parameter as string == "left")
            {
                return (x - (width / 2));
            }
            return 0.0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
