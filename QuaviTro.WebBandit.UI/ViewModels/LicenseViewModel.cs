namespace QuaviTro.WebBandit.UI.ViewModels
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;
    using QuaviTro.WebBandit.Annotations;
    using QuaviTro.WebBandit.Common;
    using QuaviTro.WebBandit.Core;
    using QuaviTro.WebBandit.Domain.Context.License.Validation;
    using QuaviTro.WebBandit.Models.Models;
    using QuaviTro.WebBandit.UI.Core;

    /// <summary>
    /// Backs the licence activation window: the licence in force, the buyer and key the user types,
    /// and activate, trial, buy and close. A licence only takes effect once the AdminService has
    /// registered it and the licence manager has loaded it back.
    /// </summary>
    public class LicenseViewModel : INotifyPropertyChanged
    {
        #region Fields

        private bool _isActivated;
        private WebMinerLicense _license;
        private string _buyer;
        private string _licenseKey;
        private string _message;
        private bool _isTrialAvailable;
        private ICommand _activateCommand;
        private ICommand _startTrialCommand;
        private ICommand _closeWindowCommand;

        #endregion Fields

        #region Constructors

        public LicenseViewModel()
        {
            Refresh();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// True while the licence manager holds a licence in force: a bought one, or a trial that
        /// has not run out.
        /// </summary>
        public bool IsActivated
        {
            get { return _isActivated; }
            set { _isActivated = value; OnPropertyChanged("IsActivated"); }
        }

        /// <summary>
        /// The licence the licence manager holds, null when there is none.
        /// </summary>
        public WebMinerLicense License
        {
            get { return _license; }
            set { _license = value; OnPropertyChanged("License"); }
        }

        public string Buyer
        {
            get { return _buyer; }
            set { _buyer = value; OnPropertyChanged("Buyer"); }
        }

        public string LicenseKey
        {
            get { return _licenseKey; }
            set { _licenseKey = value; OnPropertyChanged("LicenseKey"); }
        }

        /// <summary>
        /// What the window tells the user: why activation failed, or that the trial has ended.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; OnPropertyChanged("Message"); }
        }

        /// <summary>
        /// The trial can be started only while it has never been used on this computer.
        /// </summary>
        public bool IsTrialAvailable
        {
            get { return _isTrialAvailable; }
            set { _isTrialAvailable = value; OnPropertyChanged("IsTrialAvailable"); }
        }

        /// <summary>
        /// Validates the typed buyer and key with the licence service and registers them; the
        /// parameter is the window, closed once the licence is in force.
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                return _activateCommand ?? (_activateCommand = new GenericCommand(ActivateAction,
                    () => !string.IsNullOrWhiteSpace(Buyer) && !string.IsNullOrWhiteSpace(LicenseKey)));
            }
        }

        /// <summary>
        /// Registers the trial licence; the parameter is the window, closed once the trial is in
        /// force.
        /// </summary>
        public ICommand StartTrialCommand
        {
            get { return _startTrialCommand ?? (_startTrialCommand = new GenericCommand(StartTrialAction, () => IsTrialAvailable)); }
        }

        public ICommand BuyLicenseCommand
        {
            get { return Commands.BuyActivationKey; }
        }

        /// <summary>
        /// The parameter must be the window to close.
        /// </summary>
        public ICommand CloseWindowCommand
        {
            get { return _closeWindowCommand ?? (_closeWindowCommand = new RelayCommand(o => ((Window)o).Close())); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Reads the licence state from the licence manager again.
        /// </summary>
        public void Refresh()
        {
            var licenseManager = Locator<ApplicationLicenseManager>.Value;
            License = licenseManager.License;
            IsActivated = licenseManager.IsLicensed;
            IsTrialAvailable = !licenseManager.HasTrialBeenPreviouslyUsed;
            Message = !IsActivated && !IsTrialAvailable
                ? "The trial has been used on this computer. Enter a bought licence to go on."
                : null;
        }

        private void ActivateAction(object window)
        {
            var license = new WebMinerLicense(LicenseKey.Trim(), Buyer.Trim());
            // The trial is started with its own button, and only while it is unused.
            if (ApplicationLicenseManager.IsTrialLicense(license))
            {
                Message = "This is the trial licence: start the trial with its button.";
                return;
            }

            if (!Locator<ApplicationLicenseManager>.Value.Validate(license))
            {
                Message = "The licence could not be validated: check the buyer and the licence key, and the Internet connection.";
                return;
            }

            Activate(license, window);
        }

        private void StartTrialAction(object window)
        {
            if (Locator<ApplicationLicenseManager>.Value.HasTrialBeenPreviouslyUsed)
            {
                IsTrialAvailable = false;
                Message = "The trial has already been used on this computer.";
                return;
            }

            Activate(Locator<WebMinerTrialLicense>.Value, window);
        }

        private void Activate(WebMinerLicense license, object window)
        {
            var isRegistered = SoftwareActivation.RegisterLicense(license);
            Refresh();
            if (isRegistered)
            {
                ((Window)window).Close();
            }
            else
            {
                Message = "The licence could not be registered on this computer.";
            }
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
