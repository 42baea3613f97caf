using System;
using System.Windows.Input;

namespace Client.Lib
{
    /// <summary>
    /// An ICommand that hands Execute and CanExecute on to the delegates it is given; WPF asks CanExecute again
    /// whenever it re-queries its commands (the CanExecute delegates read the host's current document).
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region private member
        private readonly Action<object> _execute;
        private readonly Func<bool> _canExecute;
        #endregion

        #region constructor
        public RelayCommand(Action<object> execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion

        #region ICommand
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
        #endregion
    }
}
