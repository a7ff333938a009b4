using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DrataZo.Xaml;

namespace DrataZo.UI
{
    /// <summary>
    /// Shows what a long operation is doing on the main window's loading screen, and the wait
    /// cursor unless asked not to, from construction until Dispose. It may be used from any
    /// thread; nested operations show the newest message.
    /// </summary>
    public sealed class LongOperationFeedback : IDisposable
    {
        private static int s_waitCursorCount;

        private readonly bool m_waitCursor;
        private readonly Task<uint> m_shown;

        public LongOperationFeedback(string message, bool waitCursor = true)
        {
            m_waitCursor = waitCursor;
            m_shown = UIThread.Begin(() =>
            {
                if (m_waitCursor && s_waitCursorCount++ == 0)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                }
                return MainWindow.Instance.ShowLoadingText(message);
            });
        }

        public void Dispose()
        {
            m_shown.ContinueWith(shown => UIThread.Execute(() =>
            {
                MainWindow.Instance.HideLoadingText(shown.Result);
                if (m_waitCursor && --s_waitCursorCount == 0)
                {
                    Mouse.OverrideCursor = null;
                }
            }));
        }
    }
}
