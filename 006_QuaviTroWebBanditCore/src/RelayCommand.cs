using System;
using System.Windows.Input;

namespace QuaviTro.WebBandit.Core
{
    /// <summary>
    /// An ICommand that is always enabled and hands its parameter to an action, such as the window
    /// a close button passes.
    /// </summary>
    public class RelayCommand : ICommand
    {
        /// <summary>The action run by Execute, given the command parameter.</summary>
        private readonly Action<object> _execute;

        /// <summary>Initializes a new instance of the <see cref="RelayCommand"/> class.</summary>
        /// <param name="execute">The action to run.</param>
        public RelayCommand(Action<object> execute)
        {
            if (execute == null) throw new ArgumentNullException("execute");

            _execute = execute;
        }

        /// <summary>
        /// Raised through CommandManager.RequerySuggested, like the other commands of the program.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>Always true.</summary>
        /// <param name="parameter">Not used.</param>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>Runs the action with the parameter.</summary>
        /// <param name="parameter">The command parameter.</param>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
