namespace QuaviTro.WebBandit.UI.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using QuaviTro.WebBandit.Annotations;
    using QuaviTro.WebBandit.Common;
    using QuaviTro.WebBandit.Core;
    using QuaviTro.WebBandit.Domain.Context.Feedback;
    using QuaviTro.WebBandit.Models.Models;
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;

    /// <summary>
    /// Backs the feedback window: the fields of a support ticket, sent through the FeedbackManager.
    /// </summary>
    public class FeedbackViewModel : INotifyPropertyChanged
    {
        #region Fields

        private string _name;
        private string _requesterEmail;
        private string _subject;
        private string _type;
        private string _description;
        private bool _isSubmitting;
        private ICommand _submitCommand;
        private ICommand _closeCommand;

        #endregion Fields

        #region Constructors

        public FeedbackViewModel()
        {
            Clear();
        }

        #endregion Constructors

        #region Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        public string RequesterEmail
        {
            get { return _requesterEmail; }
            set { _requesterEmail = value; OnPropertyChanged("RequesterEmail"); }
        }

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; OnPropertyChanged("Subject"); }
        }

        /// <summary>
        /// One of TicketTypes.
        /// </summary>
        public string Type
        {
            get { return _type; }
            set { _type = value; OnPropertyChanged("Type"); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        /// <summary>
        /// The ticket types the ticket service knows.
        /// </summary>
        public IEnumerable<string> TicketTypes
        {
            get { return new[] { "question", "problem", "incident", "task" }; }
        }

        /// <summary>
        /// True while the ticket is being sent; Submit is disabled meanwhile.
        /// </summary>
        public bool IsSubmitting
        {
            get { return _isSubmitting; }
            set { _isSubmitting = value; OnPropertyChanged("IsSubmitting"); }
        }

        /// <summary>
        /// Takes the feedback window as its parameter, to show the outcome in it and to close it
        /// once the ticket is sent.
        /// </summary>
        public ICommand SubmitCommand
        {
            get { return _submitCommand ?? (_submitCommand = new GenericCommand(SubmitCommandAction, SubmitCommandCanExecute)); }
        }

        /// <summary>
        /// Takes the window to close as its parameter.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new GenericCommand(o => ((Window)o).Close(), true)); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The ticket service refuses a ticket without an email address, subject or description.
        /// </summary>
        private bool SubmitCommandCanExecute()
        {
            return !IsSubmitting && !string.IsNullOrWhiteSpace(RequesterEmail) &&
                   !string.IsNullOrWhiteSpace(Subject) && !string.IsNullOrWhiteSpace(Description);
        }

        /// <summary>
        /// Sends the ticket off the UI thread. A sent ticket empties the form and closes the
        /// window; a refused one keeps both, so the user can try again.
        /// </summary>
        private async void SubmitCommandAction(object parameter)
        {
            var window = (MetroWindow)parameter;
            var ticket = new ZendeskTicketModel
            {
                Name = Name,
                RequesterEmail = RequesterEmail,
                Subject = Subject,
                Type = Type,
                Description = Description
            };

            IsSubmitting = true;
            var isSubmitted = await Task.Run(() => Locator<FeedbackManager>.Value.SubmitTicket(ticket));
            IsSubmitting = false;
            CommandManager.InvalidateRequerySuggested();

            if (isSubmitted)
            {
                await DialogManager.ShowMessageAsync(window, "Feedback", "Thank you, your feedback has been sent.");
                Clear();
                window.Close();
            }
            else
            {
                await DialogManager.ShowMessageAsync(window, "Feedback", "Your feedback could not be sent. Check your Internet connection and try again.");
            }
        }

        /// <summary>
        /// Empties the form.
        /// </summary>
        public void Clear()
        {
            Name = null;
            RequesterEmail = null;
            Subject = null;
            Type = "question";
            Description = null;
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
