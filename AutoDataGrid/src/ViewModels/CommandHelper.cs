/*
 * Adapts delegates to ICommand for bindings: CanExecute calls the optional predicate and Execute
 * calls the optional action, in a typed and an untyped form. A missing predicate means always
 * executable, a missing action makes Execute a no-op, and CanExecuteChanged fires only when
 * OnCanExecuteChanged is called.
 */
using System;
using System.Windows.Input;

namespace AutoDataGrid.ViewModels
{
    public class CommandHelper<T> : ICommand where T : class
    {
        private Action<T> _execute;
        private Func<T, bool> _canExecute;

        public CommandHelper(Action<T> exe = null, Func<T, bool> canExecute = null)
        {
            _execute = exe;
            _canExecute = canExecute;
        }

        bool ICommand.CanExecute(object parameter)
        {
            if (_canExecute != null)
            {
                try
                {
                    // The as cast turns a parameter of another type into null instead of throwing,
                    // so the predicate must handle null.
                    return _canExecute(parameter as T);
                }
                catch
                {
                    // Any exception from the predicate disables the command instead of reaching
                    // the binding.
                    return false;
                }
            }

            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void OnCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        void ICommand.Execute(object parameter)
        {
            // Exceptions from the action are not caught, unlike those from the predicate.
            if (_execute != null) _execute(parameter as T);
        }

    }

    public class CommandHelper : ICommand
    {
        private Action<object> _execute;
        private Func<object, bool> _canExecute;

        public CommandHelper(Action<object> exe = null, Func<object, bool> canExecute = null)
        {
            _execute = exe;
            _canExecute = canExecute;
        }

        bool ICommand.CanExecute(object parameter)
        {
            if (_canExecute != null)
            {
                try
                {
                    return _canExecute(parameter);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Must be called by the owner whenever the predicate's inputs change; nothing in this
        /// class raises the event otherwise.
        /// </summary>
        public void OnCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        void ICommand.Execute(object parameter)
        {
            if (_execute != null) _execute(parameter);
        }

    }
}
