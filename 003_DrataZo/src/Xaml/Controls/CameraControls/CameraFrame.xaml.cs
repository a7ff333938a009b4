/*
 * A WPF user control edits a camera frame whose DataContext is a rectangle attribute with
 * "origin", "size" and "trackingArea" children. Dragging the control's body moves the origin
 * within the scene, and four edge thumbs resize the tracking area within the frame size. The edge
 * thumbs are built when their edge rectangles first change visibility, and they are hosted in
 * adorners that are added or removed as that visibility changes. Every edge drag opens an undo
 * transaction on a background task that waits on a shared semaphore until the drag completes.
 * Three converters produce the frame rectangle, a centred tracking rectangle, and a visibility
 * from a bool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Resources;
using DrataZo.Xaml.Adorners;
using DrataZo.Undo;


namespace DrataZo.Xaml.Controls.CameraControls
{
    /// <summary>
    /// Interaction logic for CameraFrame.xaml
    /// </summary>
    public partial class CameraFrame : UserControl
    {
        /// <summary>
        /// One adorner per edge, created on that edge's first visibility change and then reused
        /// each time the edge is shown or hidden.
        /// </summary>
        private ControlAdorner m_upAdorner, m_downAdorner, m_leftAdorner, m_rightAdorner;

        /// <summary>
        /// Loaded once in the constructor and used only by UserControl_QueryCursor.
        /// </summary>
        private Cursor m_handCursor, m_grabbingCursor;

        public CameraFrame()
        {
            InitializeComponent();

            // The relative URI is resolved as an application resource, and the cursor is built
            // from the returned stream.
            var handInfo = Application.GetResourceStream(new Uri("Images/grab.cur", UriKind.Relative));
            m_handCursor = new Cursor(handInfo.Stream);

            var grabInfo = Application.GetResourceStream(new Uri("Images/grabbing.cur", UriKind.Relative));
            m_grabbingCursor = new Cursor(grabInfo.Stream);
        }

        /// <summary>
        /// Defaults to false; no code in this class reads it.
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(CameraFrame), new UIPropertyMetadata(false));
        /// <summary>
        /// When true, border is on.  When false, border is invisible.
        /// </summary>
        public bool IsInEditMode
        {
            get
            {
                return (bool)GetValue(IsInEditModeProperty);
            }
            set
            {
                SetValue(IsInEditModeProperty, value);
            }
        }


        /// <summary>
        ///UPPER BOUNDING EVENTS
        /// </summary>
        private void UpRectangle_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The thumb is built only once, so later visibility changes only add or remove the
            // same adorner. Its drag start and end handlers are the ones shared by all four edges,
            // which keeps the undo bracketing the same for every edge.
            if (m_upAdorner == null)
            {
                Thumb thumb = new Thumb();
                thumb.Template = Resources["ThumbControlTemplate"] as ControlTemplate;
                thumb.DragDelta += UpThumb_DragDelta;
                thumb.DragStarted += thumb_DragStarted;
                thumb.DragCompleted += thumb_DragCompleted;

                thumb.QueryCursor += UpDownThumb_QueryCursor;

                // The adorner is attached to the edge rectangle that raised the event, so the
                // thumb follows that element's position.
                m_upAdorner = new ControlAdorner(sender as UIElement, thumb);
            }

            // NewValue is the new IsVisible value, and true means the edge has just become
            // visible. Removal checks for a null adorner layer, but adding does not.
            if ((bool)e.NewValue)
            {
                AdornerLayer.GetAdornerLayer(sender as Visual).Add(m_upAdorner);
            }
            else
            {
                if (AdornerLayer.GetAdornerLayer(sender as Visual) != null)
                {
                    AdornerLayer.GetAdornerLayer(sender as Visual).Remove(m_upAdorner);
                }
            }
        }

        /// <summary>
        /// Up drags give a negative VerticalChange, so subtracting it makes the height grow. The
        /// result is clamped to the range from 0 to the frame height. Example: old height 100 and a
        /// 10 px upward drag (VerticalChange -10) give 110, which becomes 105 if the frame height
        /// is 105.
        /// </summary>
        private void UpThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var oldHeight = (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["trackingArea"] as GameObjects.Attributes.SizeAttribute)["height"] as GameObjects.Attributes.RealAttribute).Value;
            var newHeight = oldHeight - e.VerticalChange;
            (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["trackingArea"] as GameObjects.Attributes.SizeAttribute)["height"] as GameObjects.Attributes.RealAttribute).Value = Math.Min((Math.Max(newHeight, 0)), (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["size"] as GameObjects.Attributes.SizeAttribute)["height"] as GameObjects.Attributes.RealAttribute).Value);
        }


        /// <summary>
        /// LOWER BOUNDING EVENTS
        /// </summary>
        private void DownRectangle_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same lazy build as the top edge, but it uses the bottom drag handler and the
            // vertical resize cursor.
            if (m_downAdorner == null)
            {
                Thumb thumb = new Thumb();
                thumb.Template = Resources["ThumbControlTemplate"] as ControlTemplate;
                thumb.DragDelta += DownThumb_DragDelta;
                thumb.DragStarted += thumb_DragStarted;
                thumb.DragCompleted += thumb_DragCompleted;

                thumb.QueryCursor += UpDownThumb_QueryCursor;

                m_downAdorner = new ControlAdorner(sender as UIElement, thumb);
            }

            if ((bool)e.NewValue)
            {
                AdornerLayer.GetAdornerLayer(sender as Visual).Add(m_downAdorner);
            }
            else
            {
                if (AdornerLayer.GetAdornerLayer(sender as Visual) != null)
                {
                    AdornerLayer.GetAdornerLayer(sender as Visual).Remove(m_downAdorner);
                }
            }
        }

        /// <summary>
        /// Downward drags add to the tracking height. Example: from 50, a 20 px drag down gives 70,
        /// while an 80 px drag up gives -30, which the Max call clamps to 0. The upper limit is the
        /// frame's "size" height.
        /// </summary>
        private void DownThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var oldHeight = (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["trackingArea"] as GameObjects.Attributes.SizeAttribute)["height"] as GameObjects.Attributes.RealAttribute).Value;
            var newHeight = oldHeight + e.VerticalChange;
            (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["trackingArea"] as GameObjects.Attributes.SizeAttribute)["height"] as GameObjects.Attributes.RealAttribute).Value = Math.Min((Math.Max(newHeight, 0)), (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["size"] as GameObjects.Attributes.SizeAttribute)["height"] as GameObjects.Attributes.RealAttribute).Value);
        }

        /// <summary>
        /// LEFT BOUNDING EVENTS
        /// </summary>
        private void LeftRectangle_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same lazy build as the other edges, but it uses the left drag handler and the
            // horizontal resize cursor.
            if (m_leftAdorner == null)
            {
                Thumb thumb = new Thumb();
                thumb.Template = Resources["ThumbControlTemplate"] as ControlTemplate;
                thumb.DragDelta += LeftThumb_DragDelta;
                thumb.DragStarted += thumb_DragStarted;
                thumb.DragCompleted += thumb_DragCompleted;

                thumb.QueryCursor += LeftRightThumb_QueryCursor;

                m_leftAdorner = new ControlAdorner(sender as UIElement, thumb);
            }

            if ((bool)e.NewValue)
            {
                AdornerLayer.GetAdornerLayer(sender as Visual).Add(m_leftAdorner);
            }
            else
            {
                if (AdornerLayer.GetAdornerLayer(sender as Visual) != null)
                {
                    AdornerLayer.GetAdornerLayer(sender as Visual).Remove(m_leftAdorner);
                }
            }
        }

        /// <summary>
        /// Leftward drags give a negative HorizontalChange, so subtracting it widens the tracking
        /// area. The result is clamped to the range from 0 to the frame's "size" width.
        /// </summary>
        private void LeftThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var oldWidth = (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["trackingArea"] as GameObjects.Attributes.SizeAttribute)["width"] as GameObjects.Attributes.RealAttribute).Value;
            var newWidth = oldWidth - e.HorizontalChange;
            (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["trackingArea"] as GameObjects.Attributes.SizeAttribute)["width"] as GameObjects.Attributes.RealAttribute).Value = Math.Min((Math.Max(newWidth, 0)), (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["size"] as GameObjects.Attributes.SizeAttribute)["width"] as GameObjects.Attributes.RealAttribute).Value);
        }

        /// <summary>
        /// RIGHT BOUNDING EVENTS
        /// </summary>
        private void RightRectangle_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same lazy build as the other edges, but it uses the right drag handler and the
            // horizontal resize cursor.
            if (m_rightAdorner == null)
            {
                Thumb thumb = new Thumb();
                thumb.Template = Resources["ThumbControlTemplate"] as ControlTemplate;
                thumb.DragDelta += RightThumb_DragDelta;
                thumb.DragStarted += thumb_DragStarted;
                thumb.DragCompleted += thumb_DragCompleted;

                thumb.QueryCursor += LeftRightThumb_QueryCursor;

                m_rightAdorner = new ControlAdorner(sender as UIElement, thumb);
            }


            if ((bool)e.NewValue)
            {
                AdornerLayer.GetAdornerLayer(sender as Visual).Add(m_rightAdorner);
            }
            else
            {
                if (AdornerLayer.GetAdornerLayer(sender as Visual) != null)
                {
                    AdornerLayer.GetAdornerLayer(sender as Visual).Remove(m_rightAdorner);
                }
            }
        }

        /// <summary>
        /// Rightward drags add to the width, and the same 0 to frame-width clamp applies.
        /// </summary>
        private void RightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var oldWidth = (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["trackingArea"] as GameObjects.Attributes.SizeAttribute)["width"] as GameObjects.Attributes.RealAttribute).Value;
            var newWidth = oldWidth + e.HorizontalChange;
            (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["trackingArea"] as GameObjects.Attributes.SizeAttribute)["width"] as GameObjects.Attributes.RealAttribute).Value = Math.Min((Math.Max(newWidth, 0)), (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["size"] as GameObjects.Attributes.SizeAttribute)["width"] as GameObjects.Attributes.RealAttribute).Value);
        }

        /// <summary>
        /// CENTER DRAGGING EVENTS
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Moves the whole frame by the drag deltas and keeps it inside the scene. Each
            // coordinate lies between 0 and the scene extent minus the frame extent. Example:
            // scene width 800, frame width 200, old x 550 and a +100 drag give 650, which Min caps
            // at 600. Min is applied last, so a frame wider than the scene gets the negative value
            // sceneWidth - width.
            var oldX = (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["origin"] as GameObjects.Attributes.PointAttribute)["x"] as GameObjects.Attributes.RealAttribute).Value;
            var oldY = (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["origin"] as GameObjects.Attributes.PointAttribute)["y"] as GameObjects.Attributes.RealAttribute).Value;

            // The scene is reached by going two PathParent steps up from the rectangle attribute.
            // Its own "size" attribute gives the bounds for the origin.
            var sceneWidth = ((((this.DataContext as GameObjects.Attributes.RectangleAttribute)
                .PathParent.PathParent as GameObjects.Scene)
                .Attributes["size"] as GameObjects.Attributes.SizeAttribute)["width"] as GameObjects.Attributes.RealAttribute).Value;
            var sceneHeight = ((((this.DataContext as GameObjects.Attributes.RectangleAttribute)
                .PathParent.PathParent as GameObjects.Scene)
                .Attributes["size"] as GameObjects.Attributes.SizeAttribute)["height"] as GameObjects.Attributes.RealAttribute).Value;

            var width = (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["size"] as GameObjects.Attributes.SizeAttribute)["width"] as GameObjects.Attributes.RealAttribute).Value;
            var height = (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["size"] as GameObjects.Attributes.SizeAttribute)["height"] as GameObjects.Attributes.RealAttribute).Value;

            (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["origin"] as GameObjects.Attributes.PointAttribute)["x"] as GameObjects.Attributes.RealAttribute).Value
                = Math.Min(sceneWidth - width, (Math.Max(0, oldX + e.HorizontalChange)));
            (((this.DataContext as GameObjects.Attributes.RectangleAttribute)["origin"] as GameObjects.Attributes.PointAttribute)["y"] as GameObjects.Attributes.RealAttribute).Value
                = Math.Min(sceneHeight - height, (Math.Max(0, oldY + e.VerticalChange)));
        }

        /// <summary>
        /// The semaphore is static, so every CameraFrame instance shares it. It starts at count 0,
        /// so a wait blocks until some Release call. A Release with nobody waiting raises the
        /// count, and the next wait then returns at once.
        /// </summary>
        private static SemaphoreSlim _dragSemaphore = new SemaphoreSlim(0);

        /// <summary>
        /// Starts the task without awaiting it, so DragStarted returns at once and the drag deltas
        /// keep arriving on the UI thread.
        /// </summary>
        private void ProcessDrag()
        {

            Task.Run( async () =>
            {
                // The transaction is opened on a thread-pool thread and stays open while the task
                // waits. Leaving the using block disposes it only after the semaphore is released.
                using (DrataZo.Undo.UndoManager.BeginTransaction())
                {
                    await _dragSemaphore.WaitAsync();
                }
            });
        }

        /// <summary>
        /// Each drag start begins one transaction. It relies on a matching DragCompleted to end
        /// that transaction.
        /// </summary>
        private void thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            ProcessDrag();

        }

        private void thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Lets the waiting task finish, which disposes the transaction opened when the drag
            // started.
            _dragSemaphore.Release();
        }

        /// <summary>
        /// Shows the grabbing cursor while the left button is held and the open-hand cursor
        /// otherwise.
        /// </summary>
        private void UserControl_QueryCursor(object sender, QueryCursorEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                e.Cursor = m_grabbingCursor;
            }
            else
            {
                e.Cursor = m_handCursor;
            }
        }

        /// <summary>
        /// Top and bottom thumbs show the vertical resize arrows.
        /// </summary>
        private void UpDownThumb_QueryCursor(object sender, QueryCursorEventArgs e)
        {
            e.Cursor = Cursors.SizeNS;
        }

        /// <summary>
        /// Left and right thumbs show the horizontal resize arrows.
        /// </summary>
        private void LeftRightThumb_QueryCursor(object sender, QueryCursorEventArgs e)
        {
            e.Cursor = Cursors.SizeWE;
        }
    }
    /// <summary>
    /// Builds a rectangle at 0,0 sized by values[0] as the width and values[1] as the height.
    /// Values after the first two are ignored. Both values are unboxed as double, so other numeric
    /// types would throw.
    /// </summary>
    public class AttributesToTotalSizeRectConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns UnsetValue if fewer than two values arrive or either value is null or unset.
            // WPF then treats the binding as having produced no value.
            if (values.Count() >= 2
                && values[0] != null && values[0] != DependencyProperty.UnsetValue
                && values[1] != null && values[1] != DependencyProperty.UnsetValue)
            {
                return new Rect(0, 0, (double)values[0], (double)values[1]);
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// One-way only: no attribute is written back through this converter.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Takes the frame width, frame height, tracking width and tracking height, in that order. It
    /// returns a tracking rectangle centred inside a frame that starts at 0,0.
    /// </summary>
    public class AttributesToTrackingAreaRectConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Count() >= 4
                && values[0] != null && values[0] != DependencyProperty.UnsetValue
                && values[1] != null && values[1] != DependencyProperty.UnsetValue
                && values[2] != null && values[2] != DependencyProperty.UnsetValue
                && values[3] != null && values[3] != DependencyProperty.UnsetValue)
            {
                var width = (double)values[0];
                // Each negative input is replaced by 0 before the centring math.
                width = width >= 0 ? width : 0;
                var height = (double)values[1];
                height = height >= 0 ? height : 0;
                var trackingWidth = (double)values[2];
                trackingWidth = trackingWidth >= 0 ? trackingWidth : 0;
                var trackingHeight = (double)values[3];
                trackingHeight = trackingHeight >= 0 ? trackingHeight : 0;
                // Example: a 200 by 100 frame with a 120 by 60 tracking area gives x = 100 - 60 =
                // 40 and y = 50 - 30 = 20. A tracking area larger than the frame gives a negative
                // offset, so the rectangle extends past the frame on both sides.
                var x = (width / 2) - (trackingWidth / 2);
                var y = (height / 2) - (trackingHeight / 2);
                return new Rect(x, y, trackingWidth, trackingHeight);
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The parameter string chooses the mapping: "Direct" shows the target when the value is true,
    /// and "Inverse" shows it when the value is false. Hidden is used instead of Collapsed, so the
    /// element keeps its layout space.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed as bool with no check.
            if ((bool)value == false)
            {
                if ((parameter as String) == "Direct")
                {
                    return Visibility.Hidden;
                }
                else if ((parameter as String) == "Inverse")
                {
                    return Visibility.Visible;
                }
            }
            else
            {
                if ((parameter as String) == "Direct")
                {
                    return Visibility.Visible;
                }
                else if ((parameter as String) == "Inverse")
                {
                    return Visibility.Hidden;
                }
            }
            // Reached when the parameter is neither "Direct" nor "Inverse", including when it is
            // null. UnsetValue leaves the target property without a converted value.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
