namespace DrataZo.Xaml.Controls.ColorPickerControls {
  using System.Windows.Controls;
  using EffectLibrary;

  public partial class HSVColorField : UserControl {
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
    /// Only the hue reaches the shader. It assumes the rectangle's Effect is an HSVFieldEffect, as
    /// the XAML declares.
    /// </summary>
    public void UpdateImage() {
      HSVFieldEffect effect = (HSVFieldEffect)m_hsvField.Effect;
      effect.Hue = m_hsv.Hue;
    }
  }
}
