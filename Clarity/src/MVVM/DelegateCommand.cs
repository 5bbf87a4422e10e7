/*
 * Commands that run a delegate. CanExecute asks the optional predicate (none means always), and
 * CanExecuteChanged follows CommandManager.RequerySuggested, so bound controls re-query it when
 * the input state changes.
 */
namespace Torritix.Clarity.MVVM
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command without parameter that runs an <see cref="Action"/>.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        #region Constructors

        /// <summary>
        /// Creates a command that can always execute.
        /// </summary>
        /// <param name="execute">Action run by the command.</param>
        public DelegateCommand(Action execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Creates a command.
        /// </summary>
        /// <param name="execute">Action run by the command.</param>
        /// <param name="canExecute">Tells whether the command can execute; null means always.</param>
        public DelegateCommand(Action execute, Func<bool> canExecute)
            : base(execute == null ? null : (Action<object>)(parameter => execute()),
                   canExecute == null ? null : (Func<object, bool>)(parameter => canExecute()))
        {
        }

        #endregion
    }

    /// <summary>
    /// A command that runs an <see cref="Action{T}"/> with its parameter.
    /// </summary>
    /// <typeparam name="T">Type of the command parameter.</typeparam>
    public class DelegateCommand<T> : ICommand
    {
        #region Fields

        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a command that can always execute.
        /// </summary>
        /// <param name="execute">Action run with the command parameter.</param>
        public DelegateCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Creates a command.
        /// </summary>
        /// <param name="execute">Action run with the command parameter.</param>
        /// <param name="canExecute">Tells whether the command can execute; null means always.</param>
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region ICommand

        /// <summary>
        /// Occurs when the command manager asks for the execute state to be queried again.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Tells whether the command can execute.
        /// </summary>
        /// <param name="parameter">Command parameter of type T, or null.</param>
        /// <returns>The predicate's answer, or true without predicate.</returns>
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(ToParameter(parameter));
        }

        /// <summary>
        /// Runs the action with the parameter.
        /// </summary>
        /// <param name="parameter">Command parameter of type T, or null.</param>
        public void Execute(object parameter)
        {
            _execute(ToParameter(parameter));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Casts the parameter to T; null gives the default of T.
        /// </summary>
        private static T ToParameter(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }

        #endregion
    }
}
