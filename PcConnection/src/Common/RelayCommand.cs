using System;
using System.Windows.Input;

namespace PcConnection.Common
{
    /// <summary>
    /// ICommand over a delegate; WPF asks CanExecute again whenever it requeries commands.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => canExecute?.Invoke() ?? true;

        public void Execute(object parameter) => execute();
    }

    /// <summary>
    /// ICommand whose parameter is passed to the delegates as T.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// A parameter that is not a T (e.g. a removed list item's placeholder) can't execute.
        /// </summary>
        public bool CanExecute(object parameter) => parameter is T value && (canExecute?.Invoke(value) ?? true);

        public void Execute(object parameter)
        {
            if (parameter is T value)
            {
                execute(value);
            }
        }
    }
}
