/*
 * Draws a vertical hue strip, then keeps an alpha gradient and a sample swatch in step with the
 * color held by m_hsvColorField, whose Red, Green and Blue are bound two-way to three text boxes.
 * A press on the field, hue or alpha canvas moves that area's marker to the pressed point, clamped
 * to the canvas. About 30 ms later a background work item raises a MouseDown on the marker's thumb
 * through the dispatcher, so the thumb's drag handlers take over from there. The drag flags are
 * shared with TextBox_TextChanged, which skips redrawing the field image while the field or hue is
 * being dragged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrataZo.Utility;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Threading;

namespace DrataZo.Xaml.Controls.ColorPickerControls
{
    /// <summary>
    /// Interaction logic for HSVColorPicker.xaml
    /// </summary>
    public partial class HSVColorPicker : UserControl
    {
        /// <summary>
        /// Each flag is true between a press or drag start and the matching DragCompleted;
        /// TextBox_TextChanged reads the field and hue flags.
        /// </summary>
        private bool m_fieldDragging;
        private bool m_hueDragging;
        private bool m_alphaDragging;
        /// <summary>
        /// Ends of the alpha gradient: both carry the current RGB, with alpha 0 and 255. Color is a
        /// struct, so changing these fields never alters a brush already built from them, and a new
        /// brush is needed after each change.
        /// </summary>
        private Color m_noAlphaColor;
        private Color m_fullAlphaColor;
        private Color m_sampleColor;
        /// <summary>
        /// Relative coordinates along the horizontal center: the gradient runs from the bottom
        /// (transparent) to the top (opaque).
        /// </summary>
        private Point m_gradientStartPoint;
        private Point m_gradientEndPoint;

        /// <summary>
        /// InitializeComponent must run first, because both setup methods use the named XAML
        /// elements it creates.
        /// </summary>
        public HSVColorPicker()
        {
            InitializeComponent();
            InitializeImage();
            InitializeDependencyProperties();
        }

        /// <summary>
        /// Fills the bitmap one 1x1 pixel at a time with a stride of 4 bytes. The hue depends only
        /// on the row, so every pixel in a row is the same fully saturated, full-value color.
        /// </summary>
        private void InitializeImage()
        {
            WriteableBitmap bitmap = new WriteableBitmap((int)m_image.Width, (int)m_image.Height, 96, 96, PixelFormats.Pbgra32, null);

            HSV hsv = new HSV(0.0, 1.0, 1.0);

            // The bitmap is locked for the whole fill and marked dirty as a whole once, before
            // unlocking, so the image shows the finished strip.
            bitmap.Lock();
            var pixelUpdateRect = new Int32Rect(0, 0, 1, 1);
            byte[] byteArr = new byte[4] { 0, 0, 0, 255 };
            for (int i = 0; i < m_image.Height; ++i)
            {
                // Maps row to hue across 0 to 360 degrees. For example, with a height of 256, row
                // 128 gets 360/256*128 = 180 degrees, and the last row stays just under 360.
                hsv.Hue = (360.0 / m_image.Height) * i;

                for (int j = 0; j < m_image.Width; ++j)
                {
                    pixelUpdateRect.X = j;
                    pixelUpdateRect.Y = i;
                    // Pbgra32 stores blue, green, red, alpha, so red goes to index 2. Alpha stays
                    // 255, so the premultiplied values equal the plain ones.
                    byteArr[2] = hsv.Red;
                    byteArr[1] = hsv.Green;
                    byteArr[0] = hsv.Blue;

                    bitmap.WritePixels(pixelUpdateRect, byteArr, 4, 0);
                }
            }
            bitmap.AddDirtyRect(new Int32Rect(0, 0, (int)m_image.Width, (int)m_image.Height));
            bitmap.Unlock();


            m_image.Source = bitmap;
        }

        /// <summary>
        /// Builds the starting alpha gradient and sample brushes from the field's current color,
        /// binds the R/G/B text boxes, sets the marker data contexts and registers the color-change
        /// callback.
        /// </summary>
        private void InitializeDependencyProperties()
        {

            m_noAlphaColor = new Color();
            m_noAlphaColor.A = 0;
            m_fullAlphaColor = new Color();
            m_fullAlphaColor.A = 255;

            m_gradientStartPoint = new Point(.5, 1);
            m_gradientEndPoint = new Point(.5, 0);

            m_sampleColor = new Color();



            // Copies the current RGB into both gradient ends so the gradient only varies in
            // opacity.
            m_noAlphaColor.R = m_hsvColorField.HSVColor.Red;
            m_fullAlphaColor.R = m_hsvColorField.HSVColor.Red;
            m_noAlphaColor.G = m_hsvColorField.HSVColor.Green;
            m_fullAlphaColor.G = m_hsvColorField.HSVColor.Green;
            m_noAlphaColor.B = m_hsvColorField.HSVColor.Blue;
            m_fullAlphaColor.B = m_hsvColorField.HSVColor.Blue;

            m_alphaRectangle.Fill = new LinearGradientBrush(m_noAlphaColor, m_fullAlphaColor, m_gradientStartPoint, m_gradientEndPoint);

            m_sampleColor.R = m_hsvColorField.HSVColor.Red;
            m_sampleColor.G = m_hsvColorField.HSVColor.Green;
            m_sampleColor.B = m_hsvColorField.HSVColor.Blue;
            // The swatch starts fully transparent; its alpha is set only when a text-change
            // handler parses the alpha box.
            m_sampleColor.A = 0;

            m_sampleRectangle.Fill = new SolidColorBrush(m_sampleColor);

            // Two-way with a PropertyChanged trigger, so each keystroke in the text box writes to
            // the color component, and a component change updates the text.
            Binding redBinding = new Binding("HSVColor.Red");
            redBinding.Mode = BindingMode.TwoWay;
            redBinding.Source = m_hsvColorField;
            redBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(m_redTextBox, TextBox.TextProperty, redBinding);

            Binding greenBinding = new Binding("HSVColor.Green");
            greenBinding.Mode = BindingMode.TwoWay;
            greenBinding.Source = m_hsvColorField;
            greenBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(m_greenTextBox, TextBox.TextProperty, greenBinding);

            Binding blueBinding = new Binding("HSVColor.Blue");
            blueBinding.Mode = BindingMode.TwoWay;
            blueBinding.Source = m_hsvColorField;
            blueBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(m_blueTextBox, TextBox.TextProperty, blueBinding);

            

            // The ring and hue slider get the color object itself as data context, while the alpha
            // slider gets the alpha text box.
            m_targetRing.DataContext = m_hsvColorField.HSVColor;
            m_targetSlider.DataContext = m_hsvColorField.HSVColor;
            m_alphaSlider.DataContext = m_alphaTextBox;
            // Plain assignment, so this replaces any callback already stored on the color object
            // rather than adding to it.
            m_hsvColorField.HSVColor.OnAnyComponentChanged = new Action<Object, EventArgs>(HSV_ComponentChanged);


        }

        /// <summary>
        /// Returns a copy of the struct. Setting it replaces the field but rebuilds no brush until
        /// the next component change.
        /// </summary>
        public Color FullAlphaColor
        {
            get { return m_fullAlphaColor; }
            set { m_fullAlphaColor = value; }
        }

        public Color NoAlphaColor
        {
            get { return m_noAlphaColor; }
            set { m_noAlphaColor = value; }
        }

        public Color SampleColor
        {
            get { return m_sampleColor; }
            set { m_sampleColor = value; }
        }

        public HSVColorField ActualRenderedHSVField
        {
            get { return m_hsvColorField; }
        }

        /// <summary>
        /// Writing R, G and B pushes through the two-way bindings into the color, and every write
        /// raises the text boxes' change handlers.
        /// </summary>
        public void SetComponentTextBoxValues(byte r, byte g, byte b, byte a)
        {
            m_redTextBox.Text = r.ToString();
            m_greenTextBox.Text = g.ToString();
            m_blueTextBox.Text = b.ToString();
            m_alphaTextBox.Text = a.ToString();
        }

        /// <summary>
        /// Clamps the press to the canvas: with a width of 200, X = -3 becomes 0 and X = 250
        /// becomes 200.
        /// </summary>
        private void FieldCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(m_canvas);

            Double canvasLeftUnclamped = position.X;
            Double canvasTopUnclamped = position.Y;

            m_targetRing.CanvasLeft = Math.Max(0, Math.Min(canvasLeftUnclamped, m_canvas.Width));
            m_targetRing.CanvasTop = Math.Max(0, Math.Min(canvasTopUnclamped, m_canvas.Height));

            // Waits on a pool thread, then uses Dispatcher.Invoke, because the thumb may only be
            // touched on the UI thread. The event reuses the original press's device, timestamp
            // and button.
            ThreadPool.QueueUserWorkItem(delegate
            {
                Thread.Sleep(30);
                m_targetRing.Dispatcher.Invoke(delegate()
                {
                    m_targetRing.Thumb.RaiseEvent(new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton) { RoutedEvent = MouseDownEvent, Source = m_targetRing.Thumb });
                });
            });
        }

        /// <summary>
        /// Adds the drag change to the ring's current position and clamps again, so the ring stays
        /// inside the canvas however far the mouse goes.
        /// </summary>
        private void TargetRing_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Double canvasLeftUnclamped = m_targetRing.CanvasLeft + e.HorizontalChange;
            Double canvasTopUnclamped = m_targetRing.CanvasTop + e.VerticalChange;

            m_targetRing.CanvasLeft = Math.Max(0, Math.Min(canvasLeftUnclamped, m_canvas.Width));
            m_targetRing.CanvasTop = Math.Max(0, Math.Min(canvasTopUnclamped, m_canvas.Height));
        }

        private void TargetRing_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_fieldDragging = true;
        }

        private void TargetRing_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            m_fieldDragging = false;
        }

        /// <summary>
        /// Sets the hue flag before the thumb's own DragStarted does, so text changes during the 30
        /// ms wait already skip the redraw.
        /// </summary>
        private void HueCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_hueDragging = true;
            Point position = e.GetPosition(m_hueCanvas);

            Double canvasTopUnclamped = position.Y;
            //This hueCanvas cannot be dragged horizontally, only vertically. Thus the targetSlider should never move horizontally either.

            m_targetSlider.CanvasTop = Math.Max(0, Math.Min(canvasTopUnclamped, m_hueCanvas.Height));

            // Redraws the field right after the hue marker moves, so the field reflects the new
            // hue.
            m_hsvColorField.UpdateImage();

            ThreadPool.QueueUserWorkItem(delegate
            {
                Thread.Sleep(30);
                m_targetSlider.Dispatcher.Invoke(delegate()
                {
                    m_targetSlider.Thumb.RaiseEvent(new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton) { RoutedEvent = MouseDownEvent, Source = m_targetSlider.Thumb });
                });
            });
        }

        /// <summary>
        /// Moves only vertically; the slider's left position is never changed.
        /// </summary>
        private void HueThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Double canvasTopUnclamped = m_targetSlider.CanvasTop + e.VerticalChange;

            //This hueCanvas cannot be dragged horizontally, only vertically. Thus the targetSlider should never move horizontally either.
            m_targetSlider.CanvasTop = Math.Max(0, Math.Min(canvasTopUnclamped, m_canvas.Height));

            m_hsvColorField.UpdateImage();
        }

        private void HueThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_hueDragging = true;
        }

        private void HueThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            m_hueDragging = false;
        }

        /// <summary>
        /// Same press-then-forward sequence as the hue canvas, applied to the alpha marker.
        /// </summary>
        private void AlphaCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_alphaDragging = true;
            Point position = e.GetPosition(m_alphaCanvas);

            Double canvasTopUnclamped = position.Y;
            //This alphaCanvas cannot be dragged horizontally, only vertically. Thus the targetSlider should never move horizontally either.

            m_alphaSlider.CanvasTop = Math.Max(0, Math.Min(canvasTopUnclamped, m_alphaCanvas.Height));

            m_hsvColorField.UpdateImage();

            ThreadPool.QueueUserWorkItem(delegate
            {
                Thread.Sleep(30);
                m_alphaSlider.Dispatcher.Invoke(delegate()
                {
                    m_alphaSlider.Thumb.RaiseEvent(new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton) { RoutedEvent = MouseDownEvent, Source = m_alphaSlider.Thumb });
                });
            });
        }

        /// <summary>
        /// Clamps the new vertical position, then redraws the field.
        /// </summary>
        private void AlphaThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Double canvasTopUnclamped = m_alphaSlider.CanvasTop + e.VerticalChange;

            //This alphaCanvas cannot be dragged horizontally, only vertically. Thus the targetSlider should never move horizontally either.
            m_alphaSlider.CanvasTop = Math.Max(0, Math.Min(canvasTopUnclamped, m_canvas.Height));

            m_hsvColorField.UpdateImage();
        }

        private void AlphaThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_alphaDragging = true;
        }

        private void AlphaThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            m_alphaDragging = false;
        }

        /// <summary>
        /// Shared text-change handler: redraws the field unless the field or hue is being dragged,
        /// then rebuilds the swatch. Alpha text that fails to parse, such as "" or "300" (outside a
        /// byte), shows as 255 here without changing the text.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!m_fieldDragging && !m_hueDragging)
            {
                m_hsvColorField.UpdateImage();
            }
            m_sampleColor.R = m_hsvColorField.HSVColor.Red;
            m_sampleColor.G = m_hsvColorField.HSVColor.Green;
            m_sampleColor.B = m_hsvColorField.HSVColor.Blue;

            try
            {
                m_sampleColor.A = byte.Parse(m_alphaTextBox.Text);
            }
            catch
            {
                m_sampleColor.A = 255;
            }

            m_sampleRectangle.Fill = new SolidColorBrush(m_sampleColor);
        }

        /// <summary>
        /// Unlike the shared handler, this writes "255" back on a parse failure, so "abc" becomes
        /// "255". That write raises this handler again, and the new text then parses.
        /// </summary>
        private void m_alphaTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            m_sampleColor.R = m_hsvColorField.HSVColor.Red;
            m_sampleColor.G = m_hsvColorField.HSVColor.Green;
            m_sampleColor.B = m_hsvColorField.HSVColor.Blue;

            try
            {
                m_sampleColor.A = byte.Parse(m_alphaTextBox.Text);
            }
            catch
            {
                m_sampleColor.A = 255;
                m_alphaTextBox.Text = "255";
            }

            m_sampleRectangle.Fill = new SolidColorBrush(m_sampleColor);
        }

        /// <summary>
        /// Rebuilds the alpha gradient from the new RGB whenever any component changes. A new brush
        /// is required because the old one holds copies of the colors.
        /// </summary>
        private void HSV_ComponentChanged(object sender, EventArgs e)
        {
            m_noAlphaColor.R = m_hsvColorField.HSVColor.Red;
            m_fullAlphaColor.R = m_hsvColorField.HSVColor.Red;
            m_noAlphaColor.G = m_hsvColorField.HSVColor.Green;
            m_fullAlphaColor.G = m_hsvColorField.HSVColor.Green;
            m_noAlphaColor.B = m_hsvColorField.HSVColor.Blue;
            m_fullAlphaColor.B = m_hsvColorField.HSVColor.Blue;

            m_alphaRectangle.Fill = new LinearGradientBrush(m_noAlphaColor, m_fullAlphaColor, m_gradientStartPoint, m_gradientEndPoint);
        }

    }
}
