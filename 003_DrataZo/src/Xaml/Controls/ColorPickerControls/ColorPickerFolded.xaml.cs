/*
 * Shows a color swatch whose red, green, blue and alpha channels are four byte dependency
 * properties. Every change to one channel updates a shared Color field and repaints FillPath with
 * a new brush. Clicking the swatch opens a Windows Forms color dialog. If the dialog returns a new
 * RGB value, the channels are written inside one undo transaction and the ColorChanged callback
 * runs. The preview handler may first hand the click to AttributeGrid focus handling and replay it
 * later.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DrataZo.Utility;
using DrataZo.Undo;

namespace DrataZo.Xaml.Controls.ColorPickerControls
{
	/// <summary>
	/// Interaction logic for ColorPickerFolded.xaml
	/// </summary>
	public partial class ColorPickerFolded : UserControl
	{
		/// <summary>
		/// All four channels default to 0, so the swatch stays fully transparent black until Alpha
		/// is set.
		/// </summary>
		public static DependencyProperty RedProperty  = DependencyProperty.Register("Red"  , typeof(byte), typeof(ColorPickerFolded),new FrameworkPropertyMetadata((byte)0, RedProperty_ValueChanged  ));
		public static DependencyProperty GreenProperty= DependencyProperty.Register("Green", typeof(byte), typeof(ColorPickerFolded),new FrameworkPropertyMetadata((byte)0, GreenProperty_ValueChanged));
		public static DependencyProperty BlueProperty = DependencyProperty.Register("Blue" , typeof(byte), typeof(ColorPickerFolded),new FrameworkPropertyMetadata((byte)0, BlueProperty_ValueChanged ));
		public static DependencyProperty AlphaProperty= DependencyProperty.Register("Alpha", typeof(byte), typeof(ColorPickerFolded),new FrameworkPropertyMetadata((byte)0, AlphaProperty_ValueChanged));
		
		/// <summary>
		/// Color is a struct, so the change callbacks update this field's channels in place and
		/// then build a fresh brush from it.
		/// </summary>
		private Color 						m_color;
		private Action<object,EventArgs>	m_colorChanged;
		
		public ColorPickerFolded()
		{
			this.InitializeComponent();
			m_color = new Color();
		}
		
		private static void RedProperty_ValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((ColorPickerFolded)sender).m_color.R = (byte)e.NewValue;
			((ColorPickerFolded)sender).FillPath.Fill = new SolidColorBrush(((ColorPickerFolded)sender).m_color);
		}
		
		private static void GreenProperty_ValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((ColorPickerFolded)sender).m_color.G = (byte)e.NewValue;
			((ColorPickerFolded)sender).FillPath.Fill = new SolidColorBrush(((ColorPickerFolded)sender).m_color);
		}
		
		private static void BlueProperty_ValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((ColorPickerFolded)sender).m_color.B = (byte)e.NewValue;
			((ColorPickerFolded)sender).FillPath.Fill = new SolidColorBrush(((ColorPickerFolded)sender).m_color);
		}
		
		private static void AlphaProperty_ValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((ColorPickerFolded)sender).m_color.A = (byte)e.NewValue;
			((ColorPickerFolded)sender).FillPath.Fill = new SolidColorBrush(((ColorPickerFolded)sender).m_color);
		}
		
		/// <summary>
		/// Raises AttributeGrid.AttributeFocus first. If that event is handled, the original click
		/// is swallowed. At Background priority the handler hit-tests MainPage at the current mouse
		/// position and finds the ColorPickerFolded there, if any. It then raises MouseDown on that
		/// picker with the hit element as source.
		/// </summary>
		private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e) {
			var routedEventArgs = new RoutedEventArgs(AttributeGrid.AttributeFocus);
			RaiseEvent(routedEventArgs);
			
			e.Handled = routedEventArgs.Handled;
			if(routedEventArgs.Handled) {
				Dispatcher.BeginInvoke(new Action(delegate {
					IInputElement hitTarget = MainPage.Instance.InputHitTest(CorrectMouseMethods.CorrectGetPosition(MainPage.Instance));
					if(hitTarget == null) {
						return;
					}
					
					ColorPickerFolded colorPicker = UtilityMethods.GetVisualParent<ColorPickerFolded>(hitTarget);
					if(colorPicker == null) {
						return;
					}
					
					//re-raise OnMouseDown with proper event source
					colorPicker.Dispatcher.Invoke(new Action(delegate {
						colorPicker.RaiseEvent(
							new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton) {
								RoutedEvent = UIElement.MouseDownEvent,
								Source = hitTarget
						});
					}));
				}), System.Windows.Threading.DispatcherPriority.Background);
			}
		}
		
		private void UserControl_MouseDown (object sender, MouseButtonEventArgs e)
		{
			// Starts from the current channels so the dialog opens on the swatch's color.
			System.Drawing.Color color = System.Drawing.Color.FromArgb(Alpha,Red,Green,Blue);
			
			var dialog = new System.Windows.Forms.ColorDialog();
			dialog.AllowFullOpen = false;
			dialog.SolidColorOnly = false;
			dialog.Color = color;
			var result = dialog.ShowDialog();
			
			// The dialog result is rebuilt with the original alpha before comparing, so only an
			// RGB change counts. For example, with the current color (A=128, R=255, G=0, B=0),
			// choosing pure red again compares equal and does nothing.
			if(result == System.Windows.Forms.DialogResult.OK && System.Drawing.Color.FromArgb(color.A, dialog.Color) != color)
			{
				// The four property writes share one UndoManager transaction scope that is
				// disposed after the last write. Alpha is written back unchanged.
				using(UndoManager.BeginTransaction())
				{
					this.Red  = dialog.Color.R;
					this.Green= dialog.Color.G;
					this.Blue = dialog.Color.B;
					this.Alpha= color.A;
				}

				// Runs only when a change was applied, after the channels already hold the new
				// values.
				if(this.m_colorChanged != null){
					this.m_colorChanged(this,EventArgs.Empty);
				}
			}		               
		
			// Marked handled whether the dialog was accepted, cancelled or left unchanged.
			e.Handled = true;
		}
		
		/// <summary>
		/// A single delegate rather than an event, so assigning it replaces any earlier callback.
		/// </summary>
		public Action<object,EventArgs> ColorChanged{
			get{return m_colorChanged;}
			set{m_colorChanged=value;}
		}
		
		
		public byte Red{
			get{return (byte)GetValue(RedProperty);}
			set{SetValue(RedProperty,value);}
		}
		
		public byte Green{
			get{return (byte)GetValue(GreenProperty);}
			set{SetValue(GreenProperty,value);}
		}
		
		public byte Blue{
			get{return (byte)GetValue(BlueProperty);}
			set{SetValue(BlueProperty,value);}
		}
		
		public byte Alpha{
			get{return (byte)GetValue(AlphaProperty);}
			set{SetValue(AlphaProperty,value);}
		}
	}
}
