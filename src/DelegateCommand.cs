/*
 * Adapts delegates to ICommand so view models can bind controls to methods. Execute and CanExecute
 * forward to the stored delegates, and a null canExecute means the command is always enabled.
 * CanExecuteChanged fires only when the owner calls RaiseCanExecuteChanged, so the owner must call
 * it whenever state read by its predicate changes. The generic version casts the object parameter
 * to T before forwarding.
 */
using System;
using System.Windows.Input;

namespace ISFSUtilities
{
    public class DelegateCommand : ICommand
    {
        #region Public Events

        public event EventHandler CanExecuteChanged;

        #endregion

        #region Public Constructors

        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region Public Methods

        public bool CanExecute(object parameter)
        {
            if (_canExecute == null)
            {
                return true;
            }

            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {            
            // With no subscribers the event is null, and invoking it would throw.
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Fields

        private readonly Predicate<object> _canExecute;
        private readonly Action<object> _execute;

        #endregion
    }


    /// <summary>
    /// The public object-typed members implement ICommand and cast to T, so a parameter of another
    /// type throws InvalidCastException. A null parameter also throws when T is a value type.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        public void Execute(object parameter)
        {
            Execute((T)parameter);
        }

        public bool CanExecute(object parameter)
        {
            return CanExecute((T)parameter);
        }

        #region Public Events

        public event EventHandler CanExecuteChanged;

        #endregion


        #region Public Constructors

        public DelegateCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Predicate<T> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region Public Methods

        private void Execute(T parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// The private T-typed overloads do the work; the object overloads above reach them because
        /// the cast argument has type T.
        /// </summary>
        private bool CanExecute(T parameter)
        {
            if (_canExecute == null)
            {
                return true;
            }
            return _canExecute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Fields

        private readonly Predicate<T> _canExecute;
        private readonly Action<T> _execute;

        #endregion
    }
}
