/*
 * A floating window where the user picks an attribute on behalf of a ParameterSelectionEditor
 * host. Clicks in the attributes browser go to the host, and the No button asks the host to hide
 * this window. A thumb lets the user drag the window, showing custom grab cursors while doing so.
 * Host must be set before any handler runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DrataZo.Xaml.ExpressionEditor
{
    /// <summary>
    /// Interaction logic for ParameterSelectionEditorAdornerControl.xaml
    /// </summary>
    public partial class ParameterSelectionEditorAdornerControl : Window
    {
        private ParameterSelectionEditor m_host;
        private Cursor m_handCursor;
        private Cursor m_grabbingCursor;
        /// <summary>
        /// Set by mouse down and cleared by mouse up on the thumb; QueryCursor reads it to pick a
        /// cursor.
        /// </summary>
        private bool m_isDragging=false;

        public ParameterSelectionEditorAdornerControl()
        {
            this.InitializeComponent();
            var handInfo = Application.GetResourceStream(new Uri("Images/grab.cur", UriKind.Relative));
            this.m_handCursor = new Cursor(handInfo.Stream);
            var grabbingInfo = Application.GetResourceStream(new Uri("Images/grabbing.cur", UriKind.Relative));
            this.m_grabbingCursor = new Cursor(grabbingInfo.Stream);
        }

        public ParameterSelectionEditor Host
        {
            get { return this.m_host; }
            set { this.m_host = value; }
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            this.m_host.HideAdorner();
            // Drops the host after hiding, so Host must be set again before the window is reused.
            this.m_host = null;
        }

        private void AttributesBrowser_AttributeClicked(object sender, AttributeClickedEventArgs e)
        {
            this.m_host.AttributeClicked(e.PathContext);
        }

        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Shifts the window by the drag offsets; a change of 10 and -5 moves it 10 right and 5
            // up.
            this.Left += e.HorizontalChange;
            this.Top += e.VerticalChange;
        }

        private void Thumb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.m_isDragging = true;
        }

        private void Thumb_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.m_isDragging = false;
        }

        private void Thumb_QueryCursor(object sender, QueryCursorEventArgs e)
        {
            if (this.m_isDragging)
            {
                e.Cursor = this.m_grabbingCursor;
            }
            else
            {
                e.Cursor = this.m_handCursor;
            }
        }
    }
}
