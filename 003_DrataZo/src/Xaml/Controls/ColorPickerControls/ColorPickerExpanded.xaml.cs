/*
 * Hosts an expanded color picker that combines an HSV picker with a list of every named WPF color,
 * and supplies the two converters that unpack that list's items. Callers write a color through
 * SetColor and read the picker's sample color back with GetColor. Picking an entry in the list
 * routes its color through SetColor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DrataZo.Xaml.Controls.ColorPickerControls
{
	/// <summary>
	/// Interaction logic for ColorPickerExpanded.xaml
	/// </summary>
	public partial class ColorPickerExpanded : UserControl
	{
		
		public ColorPickerExpanded()
		{
			this.InitializeComponent();
			this.InitializeSystemColors();
		}
		
		public void SetColor(Color color)
		{
			// Passes the four channels in R, G, B, A order; the picker reads them back through
			// SampleColor.
			this.m_hsvColorPicker.SetComponentTextBoxValues(color.R,color.G,color.B,color.A);
		}
		
		public Color GetColor()
		{
			return this.m_hsvColorPicker.SampleColor;
		}

		/// <summary>
		/// Fills the list once, at construction, from the public static properties of Colors.
		/// </summary>
		private void InitializeSystemColors()
		{
			Type type = typeof(Colors);
			
			
			PropertyInfo[] props = type.GetProperties();
			
			foreach(var prop in props)
			{
				// Each property name is parsed back into its color, so every item pairs a brush of
				// that color with its name; the converters below pull out the Key and the Value
				// for display.
				m_colorsListBox.Items.Add(new KeyValuePair<SolidColorBrush,string>(new SolidColorBrush((Color)ColorConverter.ConvertFromString(prop.Name)),prop.Name));
			}
		}

		void m_colorsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ListBox lbox = (ListBox)sender;
			
			// Every item is the pair added above; a cleared selection loads nothing.
			if(lbox.SelectedItem == null)
				return;
			var val =(KeyValuePair<SolidColorBrush,string>)lbox.SelectedItem;
			
			this.SetColor(val.Key.Color);
		}

	}

	/// <summary>
	/// Casts straight to the pair type, so it only works on items built by InitializeSystemColors.
	/// </summary>
	public class KeyValuePairToSolidColorBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ((KeyValuePair<SolidColorBrush, string>)value).Key;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Companion converter that yields the color's name instead of its brush.
	/// </summary>
	public class KeyValuePairToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ((KeyValuePair<SolidColorBrush, string>)value).Value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
