/*
 * Builds the data for the About window: the credits list, the application version, whether the
 * license is a trial, and commands to buy a key or close the window. The constructor reads credits
 * and license state once from Locator-provided managers. The buy-button visibility and the version
 * string are worked out again each time they are read. Closing acts on every open AboutWindow, not
 * on one chosen instance.
 */
namespace QuaviTro.WebBandit.UI.ViewModels
{
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;
    using QuaviTro.Framework;
    using QuaviTro.WebBandit.Annotations;
    using QuaviTro.WebBandit.Common;
    using QuaviTro.WebBandit.Core;
    using QuaviTro.WebBandit.Domain.Context.Credits;
    using QuaviTro.WebBandit.Domain.Context.License.Validation;
    using QuaviTro.WebBandit.Domain.Context.Version;
    using QuaviTro.WebBandit.UI.Core;
    using QuaviTro.WebBandit.UI.Views.Windows;

    public class AboutViewModel : INotifyPropertyChanged, INotifyCollectionChanged
    {
        #region Fields

        private ObservableRangeCollection<Credit> _applicationCredits;
        private ICommand _closeCommand;
        private bool _isTrialVersion;

        #endregion Fields

        #region Constructors

        public AboutViewModel()
        {
            // Credits are copied into a new observable collection, so the view binds to this copy
            // and not to the manager's list.
            var credits = Locator<CreditManager>.Value.Credits;
            ApplicationCredits = new ObservableRangeCollection<Credit>(credits);
            ApplicationLicenseManager licenseManager = Locator<ApplicationLicenseManager>.Value;
            // True only when a license is present and that license is a trial license; with no
            // license present this is false.
            IsTrialVersion = licenseManager.IsLicensed &&
                             ApplicationLicenseManager.IsTrialLicense(licenseManager.License);
        }

        #endregion Constructors

        #region Properties

        public bool IsTrialVersion
        {
            get { return _isTrialVersion; }
            set
            {
                _isTrialVersion = value;
                OnPropertyChanged("IsTrialVersion");
            }
        }


        #region CloseWindow

        public ICommand CloseWindow
        {
            // Created on first read and then cached, so bindings get the same command instance
            // every time.
            get { return _closeCommand ?? (_closeCommand = new GenericCommand(CloseAboutWindows, true)); }
        }

        #endregion CloseWindow

        #region BuyActivationKey

        public ICommand BuyActivationKey
        {
            get { return Commands.BuyActivationKey; }
        }

        #endregion BuyActivationKey

        #region IsBuyLicenseButtonVisible

        public Visibility IsBuyLicenseButtonVisible
        {
            get
            {
                // Asks the license manager on every read and raises no change notification, so the
                // view sees a new value only when it reads the binding again. This check does not
                // consult IsLicensed.
                if (!ApplicationLicenseManager.IsTrialLicense(Locator<ApplicationLicenseManager>.Value.License))
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        #endregion IsBuyLicenseButtonVisible

        #endregion Properties


        // Internal events.
        private void CloseAboutWindows(object sender)
        {
            // Matches on the exact runtime type, so a subclass of AboutWindow would not be closed.
            // The matches are gathered into an array before any window is closed.
            var openWindows =
                Application.Current.Windows.Cast<Window>()
                    .Where(window => window.GetType() == typeof (AboutWindow))
                    .ToArray();

            foreach (Window window in openWindows) window.Close();
        }

        #region BasePropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (null != handler) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion BasePropertyChanged


        #region CollectionProperties

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null) handler(this, e);
        }

        public ObservableRangeCollection<Credit> ApplicationCredits
        {
            get { return _applicationCredits; }
            set
            {
                _applicationCredits = value;
                // Raises CollectionChanged with null arguments, so subscribers get a notice that
                // carries no change details.
                OnCollectionChanged(null);
            }
        }

        #endregion CollectionProperties

        public string Version
        {
            // Recomputed on each read from the running assembly's version.
            get { return Entities.Version.ToFriendlyVersionNumber(VersionManager.GetAssemblyVersion()); }
        }
    }
}
