/*
 * A small dial whose drawing and click handling share the Angle dependency property. Because Angle
 * is registered with AffectsRender, any change redraws the dial through OnRender. A click writes
 * Angle first and only then raises AngleChanged, so handlers up the tree read the new value.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DrataZo.Xaml.Controls.BehaviorControls.BehaviorAttributeControls
{
    /// <summary>
    /// The dial beside an angle's expression editor. It shows Angle (degrees, counter-clockwise
    /// from the right) as a radius; a click points the angle at the click and raises AngleChanged.
    /// </summary>
    public class AngleAttributeCirclet : FrameworkElement
    {
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(AngleAttributeCirclet),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly RoutedEvent AngleChangedEvent = EventManager.RegisterRoutedEvent("AngleChanged",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AngleAttributeCirclet));

        private static readonly Pen s_pen = new Pen(Brushes.Gray, 1);

        public AngleAttributeCirclet()
        {
            Width = 19;
            Height = 19;
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public event RoutedEventHandler AngleChanged
        {
            add { AddHandler(AngleChangedEvent, value); }
            remove { RemoveHandler(AngleChangedEvent, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            // The 0.5 inset keeps the 1-pixel pen inside the element; at the default 19 by 19 the
            // centre is (9.5, 9.5) and the radius 9.
            double radius = Math.Min(center.X, center.Y) - 0.5;
            double radians = Angle * Math.PI / 180;
            drawingContext.DrawEllipse(Brushes.White, s_pen, center, radius, radius);
            // Y is subtracted because screen Y grows downward, so 90 degrees ends at (9.5, 0.5),
            // straight up.
            drawingContext.DrawLine(s_pen, center, new Point(center.X + radius * Math.Cos(radians), center.Y - radius * Math.Sin(radians)));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(this);
            // The upward offset goes first into Atan2 to match the drawing, giving whole degrees
            // from -180 to 180.
            double degrees = Math.Round(Math.Atan2(ActualHeight / 2 - position.Y, position.X - ActualWidth / 2) * 180 / Math.PI);
            // A click straight below gives -90, stored as 270.
            Angle = degrees < 0 ? degrees + 360 : degrees;
            RaiseEvent(new RoutedEventArgs(AngleChangedEvent));
            e.Handled = true;
        }
    }
}
