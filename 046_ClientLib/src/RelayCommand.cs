using System;
using System.Windows.Input;

namespace Client.Lib
{
    /// <summary>
    /// An ICommand that hands Execute and CanExecute on to the delegates it is given.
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
        public event EventHandler CanExecuteChanged;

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
