namespace DrataZo.Xaml.Controls.ColorPickerControls {
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;

  public partial class HSVColorField : UserControl {
    /// <summary>
    /// The field's side in pixels, the size of the canvas HSVColorPicker gives it.
    /// </summary>
    private const int FieldSize = 256;

    private Utility.HSV m_hsv;
    public Utility.HSV HSVColor { 
      get { return m_hsv; }
      private set { m_hsv = value; }
    }

    public HSVColorField() {
      InitializeComponent();
      // Starts at pure green, so the field first shows hue 120.
      m_hsv = new Utility.HSV((byte)0, (byte)255, (byte)0);
      this.UpdateImage();
    }
    
    /// <summary>
    /// Draws the saturation × value square of the current hue, the way HSVColorPicker fills its
    /// hue strip: saturation grows to the right and value upwards, as HSVTargetRing maps them.
    /// Each pixel mixes white and the pure hue by saturation, then darkens by value.
    /// </summary>
    public void UpdateImage() {
      var pureHue = new Utility.HSV(m_hsv.Hue % 360, 1.0, 1.0);
      byte[] hueBgr = { pureHue.Blue, pureHue.Green, pureHue.Red };

      byte[] pixels = new byte[FieldSize * FieldSize * 4];
      for (int y = 0; y < FieldSize; ++y) {
        double value = 1.0 - (double)y / (FieldSize - 1);
        for (int x = 0; x < FieldSize; ++x) {
          double saturation = (double)x / (FieldSize - 1);
          int offset = (y * FieldSize + x) * 4;
          for (int channel = 0; channel < 3; ++channel) {
            pixels[offset + channel] = (byte)(value * (255 - saturation * (255 - hueBgr[channel])));
          }
        }
      }
      m_hsvField.Source = BitmapSource.Create(FieldSize, FieldSize, 96, 96, PixelFormats.Bgr32, null, pixels, FieldSize * 4);
    }
  }
}
