/*
 * Extends the glass frame into a WPF window's client area through the desktop window manager.
 * ExtendGlassFrame returns false when composition is off. Otherwise it needs the window's native
 * handle, so the window must already have one. It clears both the WPF background and the HWND
 * background to transparent before passing the margins to the native call.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace DrataZo
{
    /// <summary>
    /// Native structure used in DwmExtendFrameIntoClientArea.
    /// </summary>
    public struct MARGINS
    {
        public int Left, Right, Top, Bottom;

        /// <summary>
        /// Each side is cast to int, so fractions are dropped toward zero: a Thickness side of 5.7
        /// becomes 5.
        /// </summary>
        public MARGINS(Thickness t)
        {
            Left = (int)t.Left;
            Right = (int)t.Right;
            Top = (int)t.Top;
            Bottom = (int)t.Bottom;
        }
    }
    /// <summary>
    /// Helper class for object handling Aero Glass
    /// </summary>
    public class GlassHelper
    {
        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into a thrown exception rather than a return
        /// value.
        /// </summary>
        [DllImport("dwmapi.dll", EntryPoint = "DwmExtendFrameIntoClientArea", PreserveSig = false)]
        private static extern void DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS margins);

        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled", PreserveSig = false)]
        private static extern bool DwmIsCompositionEnabled();

        public static bool ExtendGlassFrame(Window window, Thickness margin)
        {
            var enabled = DwmIsCompositionEnabled();
            if (!enabled)
            {
                return false;
            }

            var hwnd = new WindowInteropHelper(window).Handle;
            if (hwnd == IntPtr.Zero)
            {
                throw new InvalidOperationException(
                    "The Window must be shown before extending glass.");
            }

            // Set the background to transparent from both the WPF and Win32 perspectives
            window.Background = Brushes.Transparent;
            HwndSource.FromHwnd(hwnd).CompositionTarget.BackgroundColor = Colors.Transparent;

            var m = new MARGINS(margin);
            DwmExtendFrameIntoClientArea(hwnd, ref m);
            return true;
        }
    }

}
