using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Windows.Data;
using DrataZo.Utility;
using DrataZo.Xaml.Controls.ColorPickerControls;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A colour: the real attributes "red", "green", "blue" and "alpha", each from 0 to 1.
    /// </summary>
    [Serializable]
    [XmlRoot("color")]
    public class ColorAttribute : AttributeList
    {
        public ColorAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "color"; }
        }

        /// <summary>
        /// The channels by Id, for bindings made in code.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, Attribute> RawColorList
        {
            get { return m_attributes; }
        }

        /// <summary>
        /// A swatch whose four bytes follow the channels (0 to 1); the picker writes all four in
        /// one undo transaction.
        /// </summary>
        public override Control CreateEditor()
        {
            var picker = new ColorPickerFolded();
            var toByte = new DelegateConverter(value => (byte)Math.Round(Math.Max(0.0, Math.Min(1.0, (double)value)) * 255), value => (byte)value / 255.0);
            picker.SetBinding(ColorPickerFolded.RedProperty, new Binding("RawColorList[red].Value") { Source = this, Converter = toByte, Mode = BindingMode.TwoWay });
            picker.SetBinding(ColorPickerFolded.GreenProperty, new Binding("RawColorList[green].Value") { Source = this, Converter = toByte, Mode = BindingMode.TwoWay });
            picker.SetBinding(ColorPickerFolded.BlueProperty, new Binding("RawColorList[blue].Value") { Source = this, Converter = toByte, Mode = BindingMode.TwoWay });
            picker.SetBinding(ColorPickerFolded.AlphaProperty, new Binding("RawColorList[alpha].Value") { Source = this, Converter = toByte, Mode = BindingMode.TwoWay });
            return picker;
        }

        public override Attribute DeepClone()
        {
            return DeepCloneInto(new ColorAttribute());
        }

        public override Attribute ShallowClone()
        {
            return ShallowCloneInto(new ColorAttribute());
        }
    }
}
