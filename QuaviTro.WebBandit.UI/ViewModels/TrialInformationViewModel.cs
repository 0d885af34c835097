/*
 * Backs the trial information window. It holds the license read from the application license
 * manager at construction and offers commands to buy a key, enter a different license, close the
 * window or exit the application. Buy and exit use shared commands from Commands. The
 * change-license and close-window commands are created here on first use and then cached.
 */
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

    public class TrialInformationViewModel : INotifyPropertyChanged
    {
        #region Fields

        private WebMinerLicense _license;
        private ICommand _changeSoftwareLicenseCommand;
        private ICommand _closeWindowCommand;

        #endregion Fields

        #region Constructors

        public TrialInformationViewModel()
        {
            // Read once here; the property is not refreshed from the manager afterwards.
            License = Locator<ApplicationLicenseManager>.Value.License;
        }

        #endregion Constructors

        #region Properties

        public WebMinerLicense License
        {
            get { return _license; }
            set
            {
                _license = value;
                OnPropertyChanged("License");
            }
        }


        #region BuySoftwareCommand

        public ICommand BuySoftwareCommand
        {
            get { return Commands.BuyActivationKey; }
        }

        #endregion BuySoftwareCommand

        #region ChangeSoftwareLicenseCommand

        public ICommand ChangeSoftwareLicenseCommand
        {
            // Created on first read and cached, so every binding uses the same command, which
            // calls ChangeSoftwareLicenseAction with the command parameter.
            get { return _changeSoftwareLicenseCommand ?? (_changeSoftwareLicenseCommand = new RelayCommand(ChangeSoftwareLicenseAction)); }
        }

        #endregion ChangeSoftwareLicenseCommand


        #region CloseApplicationCommand

        public ICommand CloseApplicationCommand
        {
            get { return Commands.Exit; }
        }

        #endregion CloseApplicationCommand


        #region CloseWindowCommand

        public ICommand CloseWindowCommand
        {
            // The command parameter must be the window itself. After it closes, focus moves back
            // to the main window.
            get { return _closeWindowCommand ?? (_closeWindowCommand = new RelayCommand(o => { ((Window)o).Close(); Application.Current.MainWindow.Focus(); })); }
        }

        #endregion CloseWindowCommand


        #endregion Properties

        #region Methods

        /// <summary>
        /// The parameter must be a Window. It is closed before ActivateSoftware starts, and the
        /// callback passed to ActivateSoftware has an empty body.
        /// </summary>
        public void ChangeSoftwareLicenseAction(object window)
        {
            ((Window) window).Close();
            SoftwareActivation.ActivateSoftware(() => { }, true);
        }

        #endregion Methods

        #region BasePropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            if (null != handler) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion BasePropertyChanged
    }
}
