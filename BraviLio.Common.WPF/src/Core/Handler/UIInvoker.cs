/*
 * Runs actions on the UI thread. The dispatcher is the one of the thread that creates the invoker
 * (Global.InitGlobal runs on the UI thread at start-up); Invoke queues the action there and
 * returns at once.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace BraviLio.Common.WPF.Core.Handler
{
    public interface IUIInvoker
    {
        void Invoke(Action action);
    }

    public class UIInvoker : IUIInvoker
    {
        private readonly Dispatcher _dispatcher;

        public UIInvoker()
        {
            _dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        public void Invoke(Action action)
        {
            if (action == null)
                return;
            _dispatcher.BeginInvoke(action);
        }
    }
}
