/*
 * ICommand that forwards Execute and CanExecute to the delegates it was built with. Without a
 * canExecute delegate the command can always run; WPF re-queries CanExecute through
 * CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace BraviLio.Common.WPF.Core.Event
{
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler? CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object? parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object? parameter)
        {
            _execute?.Invoke(parameter);
        }
    }
}
