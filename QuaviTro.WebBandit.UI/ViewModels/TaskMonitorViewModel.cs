namespace QuaviTro.WebBandit.UI.ViewModels
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Input;
    using QuaviTro.WebBandit.Annotations;
    using QuaviTro.WebBandit.Core;

    /// <summary>
    /// Backs the task monitor window shown while a long task runs: what the task is doing, how many
    /// items it has handled, and a cancel that cancels the task's token source.
    /// </summary>
    public class TaskMonitorViewModel : INotifyPropertyChanged
    {
        #region Fields

        private readonly CancellationTokenSource _cancellationTokenSource;
        private string _updateText;
        private long _progress;
        private ICommand _cancelCommand;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The task watches the token of this source; Cancel asks it to stop.
        /// </summary>
        public TaskMonitorViewModel(CancellationTokenSource cancellationTokenSource)
        {
            _cancellationTokenSource = cancellationTokenSource;
        }

        #endregion Constructors

        #region Properties

        public string UpdateText
        {
            get { return _updateText; }
            set
            {
                _updateText = value;
                OnPropertyChanged("UpdateText");
            }
        }

        /// <summary>
        /// The number of items handled so far; set from the task's thread.
        /// </summary>
        public long Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }

        /// <summary>
        /// Cancels the token source once; the task then ends on its own and its owner closes the
        /// window.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new GenericCommand(CancelCommandAction, CancelCommandCanExecute)); }
        }

        #endregion Properties

        #region Methods

        private void CancelCommandAction(object parameter)
        {
            _cancellationTokenSource.Cancel();
        }

        private bool CancelCommandCanExecute()
        {
            return !_cancellationTokenSource.IsCancellationRequested;
        }

        #endregion Methods

        #region BasePropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (null != handler) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion BasePropertyChanged
    }
}
