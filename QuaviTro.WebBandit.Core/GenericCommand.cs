using System;
using System.Windows.Input;

namespace QuaviTro.WebBandit.Core
{
    /// <summary>
    /// An ICommand that runs an action, enabled either by a fixed flag or by a function asked each
    /// time WPF requeries the commands.
    /// </summary>
    public class GenericCommand : ICommand
    {
        /// <summary>The action run by Execute, given the command parameter.</summary>
        private readonly Action<object> _execute;

        /// <summary>Tells whether the command can run now.</summary>
        private readonly Func<bool> _canExecute;

        /// <summary>Initializes a new instance of the <see cref="GenericCommand"/> class that is always, or never, enabled.</summary>
        /// <param name="execute">The action to run.</param>
        /// <param name="canExecute">Whether the command can run.</param>
        public GenericCommand(Action<object> execute, bool canExecute)
            : this(execute, () => canExecute)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="GenericCommand"/> class.</summary>
        /// <param name="execute">The action to run.</param>
        /// <param name="canExecute">Asked each time WPF requeries whether the command can run.</param>
        public GenericCommand(Action<object> execute, Func<bool> canExecute)
        {
            if (execute == null) throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Raised through CommandManager.RequerySuggested, so a can-execute function is asked
        /// again whenever WPF requeries its commands.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>Tells whether the command can run; true when no can-execute function was given.</summary>
        /// <param name="parameter">Not used.</param>
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        /// <summary>Runs the action with the parameter.</summary>
        /// <param name="parameter">The command parameter.</param>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
