/*
 * Runs actions on the WPF application's dispatcher thread: DoInvoke waits for the action to
 * finish, while DoBeginInvoke queues it and returns.
 */
using System.Windows;
using System.Windows.Threading;

namespace MireNia
{
    internal static class UIAction
    {
        public static void DoInvoke(System.Action action)
        {
            Dispatcher dispatcher = Application.Current?.Dispatcher;

            // With no current Application, or when already on the dispatcher thread, the action
            // runs inline at once.
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
                dispatcher.Invoke(action);
        }

        public static void DoBeginInvoke(System.Action action)
        {
            Dispatcher dispatcher = Application.Current?.Dispatcher;

            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
                dispatcher.BeginInvoke(action);
        }
    }
}
