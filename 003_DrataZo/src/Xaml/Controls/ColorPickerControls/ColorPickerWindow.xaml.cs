using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DrataZo.Xaml.Controls.ColorPickerControls
{
	/// <summary>
	/// Interaction logic for ColorPickerWindow.xaml
	/// </summary>
	public partial class ColorPickerWindow : Window
	{
		/// <summary>
		/// Holds the incoming color until closing; it stays unchanged if the picker has no
		/// selection.
		/// </summary>
		private Color m_targetAttributeColor;
		
		public ColorPickerWindow(Color currentColor)
		{
			this.InitializeComponent();
			
			this.m_targetAttributeColor = currentColor;
			this.m_colorPickerExpanded.SelectedColor = this.m_targetAttributeColor;
			
			// Shows the toolkit picker already open with no dropdown button, so the window acts as
			// the expanded picker itself.
			this.m_colorPickerExpanded.IsOpen = true;
			this.m_colorPickerExpanded.ShowDropDownButton = false;
		}

		public Color TargetAttributeColor {get {return this.m_targetAttributeColor;}
						  				   private set{this.m_targetAttributeColor =value;}}
		
		/// <summary>
		/// Copies the selection back on every close path, including Return, so callers read
		/// TargetAttributeColor after the window closes.
		/// </summary>
		void Window_Closing (object sender, CancelEventArgs e)
		{
			if(this.m_colorPickerExpanded.SelectedColor != null)
				this.m_targetAttributeColor = (Color)this.m_colorPickerExpanded.SelectedColor;
		}
		
		/// <summary>
		/// Return closes and commits; it is handled here so the picker does not also act on it.
		/// </summary>
		void Window_PreviewKeyDown (object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Return)
			{
				this.Close();
				e.Handled = true;
			}			
		}
	}
}
