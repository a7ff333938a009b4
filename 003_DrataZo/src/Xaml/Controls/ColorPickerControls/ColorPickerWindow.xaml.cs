/*
 * Dialog window that opens an expanded picker on a given color and exposes the picker's color
 * through TargetAttributeColor once the window closes.
 */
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
		/// Holds the incoming color until closing.
		/// </summary>
		private Color m_targetAttributeColor;
		
		public ColorPickerWindow(Color currentColor)
		{
			this.InitializeComponent();
			
			this.m_targetAttributeColor = currentColor;
			this.m_colorPickerExpanded.SetColor(this.m_targetAttributeColor);
		}

		public Color TargetAttributeColor {get {return this.m_targetAttributeColor;}
						  				   private set{this.m_targetAttributeColor =value;}}
		
		/// <summary>
		/// Any close copies the picker's current color into TargetAttributeColor, including a close
		/// triggered by Return.
		/// </summary>
		void Window_Closing (object sender, CancelEventArgs e)
		{
			this.m_targetAttributeColor = this.m_colorPickerExpanded.GetColor();
		}
		
		/// <summary>
		/// Return closes the window, which runs Window_Closing and so captures the chosen color.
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
