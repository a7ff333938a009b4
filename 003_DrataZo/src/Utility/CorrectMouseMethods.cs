using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace DrataZo.Utility
{
    /// <summary>
    /// Reads the cursor from the system rather than from WPF, whose Mouse.GetPosition is wrong
    /// during a drag and drop.
    /// </summary>
    public static class CorrectMouseMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPos(out POINT point);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetCursorPos(int x, int y);

        /// <summary>
        /// The cursor on the screen, in device pixels.
        /// </summary>
        public static Point CorrectGetPosition()
        {
            POINT point;
            GetCursorPos(out point);
            return new Point(point.X, point.Y);
        }

        /// <summary>
        /// The cursor relative to the visual, in its own units.
        /// </summary>
        public static Point CorrectGetPosition(this Visual relativeTo)
        {
            return relativeTo.PointFromScreen(CorrectGetPosition());
        }
    }
}
