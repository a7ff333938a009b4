using System;
using System.Threading.Tasks;
using System.Windows;

namespace DrataZo
{
    /// <summary>
    /// Queues work on the WPF dispatcher of the application. The returned tasks complete when the
    /// work has run there, so a pool thread can await a UI change; callers that don't await
    /// (Forget) let it run later.
    /// </summary>
    public static class UIThread
    {
        public static Task Execute(Action action)
        {
            return Application.Current.Dispatcher.InvokeAsync(action).Task;
        }

        /// <summary>
        /// Completes only after the task that the function returns has completed.
        /// </summary>
        public static Task Execute(Func<Task> function)
        {
            return Application.Current.Dispatcher.InvokeAsync(function).Task.Unwrap();
        }

        public static Task<T> Begin<T>(Func<T> function)
        {
            return Application.Current.Dispatcher.InvokeAsync(function).Task;
        }
    }
}
