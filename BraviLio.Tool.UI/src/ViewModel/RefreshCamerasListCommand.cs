/*
 * Command that can always execute and runs the refresh action given at construction, ignoring its
 * parameter.
 */
using System;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 刷新相机列表的命令，执行构造时给定的动作
    /// </summary>
    public class RefreshCamerasListCommand : ICommand
    {
        private readonly Action _refresh;

        public RefreshCamerasListCommand(Action refresh)
        {
            _refresh = refresh;
        }

        /// <summary>
        /// Forwarded to CommandManager.RequerySuggested, so WPF decides when CanExecute is asked
        /// again.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _refresh?.Invoke();
    }
}
