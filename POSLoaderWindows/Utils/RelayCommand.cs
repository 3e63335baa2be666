using System;
using System.Windows.Input;

namespace POSLoaderWindows.Utils
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        /// <summary>
        /// Each constructor sets only one of these fields.
        /// </summary>
        private Action<object> _actionWithParameter;
        private Action _actionWithoutParameter;

        #region Constructors

        public RelayCommand(Action<object> action)
        {
            _actionWithParameter = action;
        }
        public RelayCommand(Action action)
        {
            _actionWithoutParameter = action;
        }

        #endregion // Constructors
        #region ICommand Members

        /// <summary>
        /// Always true, so controls bound to a RelayCommand are never disabled by it.
        /// </summary>
        public bool CanExecute(object parameter) { return true; }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The parameter, not the constructor used, picks the delegate: non-null goes to the
        /// Action&lt;object&gt; delegate, null to the parameterless one.
        /// </summary>
        public void Execute(object parameter)
        {
            if (null != parameter)
            {
                // The command was passed a parameter, so the delegate accepting
                // a parameter is called 
                _actionWithParameter(parameter);
            }
            else
            {
                // The command was passed no parameter, so the delegate that accepts no parameter is 
                // invoked
                _actionWithoutParameter();
            }
        }

        #endregion // ICommand Members
    }
}
