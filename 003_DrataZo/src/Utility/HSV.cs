/*
 * Keeps one color in two linked forms: hue in degrees with saturation and value from 0 to 1, and
 * red, green and blue as bytes, all stored as dependency properties. A change to any HSV property
 * runs ComputeRGB through OnHSVChanged, and a change to any RGB property runs ComputeHSV through
 * OnRGBChanged. Two instance flags stop the writes made by one conversion from starting the other.
 * After each conversion, OnAnyComponentChanged is raised once.
 */
namespace DrataZo.Utility {
  using System;
  using System.Windows;

  public class HSV : DependencyObject {
    /// <summary>
    /// Set while a conversion writes the other form, so that the callbacks fired by those writes
    /// return early.
    /// </summary>
    bool m_isEditingHSV = false;
    bool m_isEditingRGB = false;

    public static DependencyProperty HueProperty = DependencyProperty.Register("Hue", typeof(double), typeof(HSV), new PropertyMetadata(0D, new PropertyChangedCallback(HSV.OnHSVChanged)));
    public static DependencyProperty SaturationProperty = DependencyProperty.Register("Saturation", typeof(double), typeof(HSV), new PropertyMetadata(0D, new PropertyChangedCallback(HSV.OnHSVChanged)));
    public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(HSV), new PropertyMetadata(0D, new PropertyChangedCallback(HSV.OnHSVChanged)));
    public static DependencyProperty RedProperty = DependencyProperty.Register("Red", typeof(byte), typeof(HSV), new PropertyMetadata((byte)0, new PropertyChangedCallback(HSV.OnRGBChanged)));
    public static DependencyProperty GreenProperty = DependencyProperty.Register("Green", typeof(byte), typeof(HSV), new PropertyMetadata((byte)0, new PropertyChangedCallback(HSV.OnRGBChanged)));
    public static DependencyProperty BlueProperty = DependencyProperty.Register("Blue", typeof(byte), typeof(HSV), new PropertyMetadata((byte)0, new PropertyChangedCallback(HSV.OnRGBChanged)));

    public HSV(double h, double s, double v) {
      this.Hue = h;
      this.Saturation = s;
      this.Value = v;
      // Recomputes RGB once all three HSV components are in place.
      this.ComputeRGB();
    }

    public HSV(byte red, byte green, byte blue) {
      this.Red = red;
      this.Green = green;
      this.Blue = blue;
      // Recomputes HSV once all three channels are in place.
      this.ComputeHSV();
    }

    public double Hue {
      get { return (double)GetValue(HueProperty); }
      set { SetValue(HueProperty, value); }
    }
    
    public double Saturation {
      get { return (double)GetValue(SaturationProperty); }
      set { SetValue(SaturationProperty, value); }
    }
    
    public double Value {
      get { return (double)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }
    
    public byte Red {
      get { return (byte)GetValue(RedProperty); }
      set { SetValue(RedProperty, value); }
    }
    
    public byte Green {
      get { return (byte)GetValue(GreenProperty); }
      set { SetValue(GreenProperty, value); }
    }
    
    public byte Blue {
      get { return (byte)GetValue(BlueProperty); }
      set { SetValue(BlueProperty, value); }
    }

    /// <summary>
    /// Value is the largest channel scaled to 0–1, and saturation is the spread between largest and
    /// smallest over the largest. For (255, 128, 0): Value 1 and Saturation 1; red is largest, so
    /// Hue = 128/255 × 60 ≈ 30.1.
    /// </summary>
    private void ComputeHSV() {
      double min = Math.Min(this.Red, Math.Min(this.Green, this.Blue));
      double v = Math.Max(this.Red, Math.Max(this.Green, this.Blue));
      this.Value = v / 255;
      double c = v - min;
      // A zero spread means a grey, which has no hue, so hue and saturation are set to 0.
      if (c != 0) {
        this.Saturation = c / v;
      }
      else {
        this.Saturation = 0.0;
        this.Hue = 0.0;
        return;
      }

      // The largest channel selects a 120° sector (base 0, 2 or 4, later times 60), and the other
      // two channels place the hue inside it.
      if (this.Red == v) {
        this.Hue = (this.Green - this.Blue) / c;
      }
      else if (this.Green == v) {
        this.Hue = 2 + (this.Blue - this.Red) / c;
      }
      else {
        this.Hue = 4 + (this.Red - this.Green) / c;
      }
      this.Hue *= 60;
      // Happens when red is largest and blue exceeds green; adding 360 keeps hue in 0–360.
      if (this.Hue < 0) {
        this.Hue += 360;
      }
    }

    /// <summary>
    /// For H 30, S 1, V 1: v 255, hprime 0.5, c 255, x 127.5, m 0. The first sector gives R 255, G
    /// 127, B 0, since the byte cast truncates.
    /// </summary>
    private void ComputeRGB() {
      double v      = this.Value * 255;
      double hprime = this.Hue;

      if (this.Saturation == 0) {
        this.Red = (byte) v;
        this.Green = (byte)v;
        this.Blue = (byte)v;
        return;
      }

      hprime /= 60;

      double c = v * this.Saturation;
      // x rises and falls across each 60° sector; it equals c at odd sector edges and 0 at even
      // ones.
      double x = c * (1 - Math.Abs((hprime % 2) - 1));
      // m lifts all three channels so the smallest one equals v − c.
      double m = v - c;

      if (0 <= hprime && hprime < 1) {
        this.Red   = (byte)(c + m);
        this.Green = (byte)(x + m);
        this.Blue  = (byte)(0 + m);
        return;
      }
      else if (1 <= hprime && hprime < 2) {
        this.Red   = (byte)(x + m);
        this.Green = (byte)(c + m);
        this.Blue  = (byte)(0 + m);
        return;
      }
      else if (2 <= hprime && hprime < 3) {
        this.Red   = (byte)(0 + m);
        this.Green = (byte)(c + m);
        this.Blue  = (byte)(x + m);
        return;
      }
      else if (3 <= hprime && hprime < 4) {
        this.Red   = (byte)(0 + m);
        this.Green = (byte)(x + m);
        this.Blue  = (byte)(c + m);
        return;
      }
      else if (4 <= hprime && hprime < 5) {
        this.Red   = (byte)(x + m);
        this.Green = (byte)(0 + m);
        this.Blue  = (byte)(c + m);
        return;
      }
      else if (5 <= hprime && hprime < 6) {
        this.Red   = (byte)(c + m);
        this.Green = (byte)(0 + m);
        this.Blue  = (byte)(x + m);
        return;
      }
    }

    private static void OnHSVChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
      HSV color = (HSV)sender;
      // Ignores writes made by a conversion that is already running.
      if (color.m_isEditingRGB || color.m_isEditingHSV) {
        return;
      }

      // The flag is set before ComputeRGB runs, so its writes to Red, Green and Blue do not
      // trigger ComputeHSV.
      color.m_isEditingHSV = true;
      color.ComputeRGB();
      color.m_isEditingHSV = false;
      if (color.OnAnyComponentChanged != null) {
        color.OnAnyComponentChanged(color, EventArgs.Empty);
      }
    }

    private static void OnRGBChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
      HSV color = (HSV)sender;
      if (color.m_isEditingRGB || color.m_isEditingHSV) {
        return;
      }

      color.m_isEditingRGB = true;
      color.ComputeHSV();
      color.m_isEditingRGB = false;
      if (color.OnAnyComponentChanged != null) {
        color.OnAnyComponentChanged(color, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Called with this HSV instance after an outside change to any component has been converted.
    /// </summary>
    public Action<object, EventArgs> OnAnyComponentChanged { get; set; }
  }
}
