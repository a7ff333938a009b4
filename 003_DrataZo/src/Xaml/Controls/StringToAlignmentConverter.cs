/*
 * Chooses a HorizontalAlignment or VerticalAlignment for an actor's graphic from its wrap and
 * anchor attributes. The parameter selects the axis and forms the attribute ids, such as
 * "horizontalWrap" and "horizontalAnchor". Each attribute is read from the actor in slot 4 and,
 * failing that, from its prototype. Only wrap "1" aligns: if the image is larger than the control
 * on that axis, the anchor picks the start, centre or end, and otherwise the result is centred.
 * Any other wrap stretches.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;

namespace DrataZo.Xaml.Controls
{
    public class StringToAlignmentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Without an Actor in slot 4 no attributes can be looked up, so the binding receives
            // UnsetValue.
            Actor thisActor = values[4] as Actor;
            if (thisActor == null)
            {
                return DependencyProperty.UnsetValue;
            }
            
            BitmapSource image = null;
            double height = 0.0;
            double width = 0.0;
            double imageHeight = 0.0;
            double imageWidth = 0.0;
  
            // The checks run from slot 12 down to slot 9, and each hit overwrites the last, so
            // slot 9 has priority. With no image, both image sizes stay 0, which is not larger
            // than any non-negative size, so wrapped alignment centres.
            if (values[12] != null && values[12] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[12];
            }
            if (values[11] != null && values[11] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[11];
            }
            if (values[10] != null && values[10] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[10];
            }
            if (values[9] != null && values[9] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[9];
            }
            if (image != null)
            {
                imageWidth = image.Width;
                imageHeight = image.Height;
            }
            // Slot 5 is used when it holds a double; otherwise slot 6 is used, and it must then be
            // a double for the cast. Width follows the same rule with slots 7 and 8.
            if (values[5] is Double)
            {
                height = (double)values[5];    
            }
            else
            {
                height = (double)values[6];
            }

            if (values[7] is Double)
            {
                width = (double)values[7];
            }
            else
            {
                width = (double)values[8];
            }

            string wrapPath = (parameter as string) + "Wrap";
            string alignPath = (parameter as string) + "Anchor";

            DrataZo.GameObjects.Attributes.Attribute wrap = null;
            DrataZo.GameObjects.Attributes.Attribute align = null;

            // The prototype is used only when PrototypeInterface is an Actor; any other type
            // leaves it null, which turns off both the fallback and the adding below.
            DrataZo.GameObjects.Actor actorPrototype = thisActor.PrototypeInterface as DrataZo.GameObjects.Actor;

            if (thisActor.Aspects != null && thisActor.Aspects.Graphics != null &&
                thisActor.Aspects.Graphics.Attributes != null && thisActor.Aspects.Graphics.Attributes[wrapPath] != null)
            {
                wrap = thisActor.Aspects.Graphics.Attributes[wrapPath];
            }
            else if(actorPrototype != null && actorPrototype.Aspects != null && actorPrototype.Aspects.Graphics != null &&
                actorPrototype.Aspects.Graphics.Attributes != null)
            {
                // If this prototype lookup also gives null, the attribute stays null and is
                // created below.
                wrap = actorPrototype.Aspects.Graphics.Attributes[wrapPath];
            }

            if (thisActor.Aspects != null && thisActor.Aspects.Graphics != null &&
                thisActor.Aspects.Graphics.Attributes != null && thisActor.Aspects.Graphics.Attributes[alignPath] != null)
            {
                align = thisActor.Aspects.Graphics.Attributes[alignPath];
            }
            else if (actorPrototype != null && actorPrototype.Aspects != null && actorPrototype.Aspects.Graphics != null &&
                actorPrototype.Aspects.Graphics.Attributes != null)
            {
                align = actorPrototype.Aspects.Graphics.Attributes[alignPath];
            }
            

            // A missing attribute is created as "0" and added to the prototype, so later
            // evaluations find it through the prototype fallback. When PrototypeInterface is an
            // Actor it must have Graphics attributes, or this throws.
            if(wrap == null)
            {
                wrap = new EnumerationAttribute() { Text = "0", Id = wrapPath };
                if (actorPrototype != null)
                    actorPrototype.Aspects.Graphics.Attributes.Add(wrap);
            }
            if(align == null)
            {
                align = new EnumerationAttribute() { Text = "0", Id = alignPath };
                if (actorPrototype != null)
                    actorPrototype.Aspects.Graphics.Attributes.Add(align);
            }

            // The anchor is compared as text: "0" gives Left or Top, "2" gives Right or Bottom,
            // and any other value centres.
            if (wrap.Text == "1")
            {
                if (parameter as string == "horizontal")
                {
                    // For example, a 300-wide image in a 200-wide control with anchor "2" gives
                    // Right, while a 150-wide image gives Center whatever the anchor.
                    if (imageWidth > width)
                    {
                        if (align.Text == "0")
                        {
                            return HorizontalAlignment.Left;
                        }
                        else if (align.Text == "2")
                        {
                            return HorizontalAlignment.Right;
                        }
                        else
                        {
                            return HorizontalAlignment.Center;
                        }
                    }
                    else
                    {
                        return HorizontalAlignment.Center;
                    }
                }
                else
                {
                    // Any parameter other than "horizontal", including null, takes this vertical
                    // branch.
                    if (imageHeight > height)
                    {
                        if (align.Text == "2")
                        {
                            return VerticalAlignment.Bottom;
                        }
                        else if (align.Text == "0")
                        {
                            return VerticalAlignment.Top;
                        }
                        return VerticalAlignment.Center;
                    }
                    else
                    {
                        return VerticalAlignment.Center;
                    }
                }
            }
            // A wrap other than "1", including a newly created "0", stretches the content along
            // the chosen axis.
            if (parameter as string == "horizontal")
            {
                return HorizontalAlignment.Stretch;
            }
            return VerticalAlignment.Stretch;  
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
