using QuaviTro.WebBandit.Common;

namespace QuaviTro.WebBandit.UI.ViewModels
{
    /// <summary>
    /// View model locator class
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Get access to application view model, singleton
        /// </summary>
        public MainViewModel ApplicationViewModel
        {
            // Every getter reads from Locator<T>.Value, and this class holds no state of its own.
            // Creating a new ViewModelLocator, as MainWindow does, therefore reaches the same
            // values that XAML bindings reach through another instance.
            get { return Locator<MainViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the license window view model, singleton
        /// </summary>
        public LicenseViewModel LicenseViewModel
        {
            // The license view model comes from the same Locator<T> store as the rest.
            get { return Locator<LicenseViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the about window view model, singleton
        /// </summary>
        public AboutViewModel AboutViewModel
        {
            get { return Locator<AboutViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the settings window view model, singleton
        /// </summary>
        public SettingsViewModel SettingsViewModel
        {
            get { return Locator<SettingsViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the license upgrades window view model, singleton
        /// </summary>
        public TrialInformationViewModel TrialInformationViewModel
        {
            // The trial information view model is looked up through the shared store like the
            // others.
            get { return Locator<TrialInformationViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the update application window view model, singleton
        /// </summary>
        public CheckForUpdatesViewModel CheckForUpdatesViewModel
        {
            get { return Locator<CheckForUpdatesViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the statistics window view model, singleton
        /// </summary>
        public StatisticsViewModel StatisticsViewModel
        {
            get { return Locator<StatisticsViewModel>.Value; }
        }
        
        /// <summary>
        /// Get access to the image gallery window view model, singleton
        /// </summary>
        public ImageGalleryViewModel ImageGalleryViewModel
        {
            get { return Locator<ImageGalleryViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the document gallery window view model, singleton
        /// </summary>
        public DocumentGalleryViewModel DocumentGalleryViewModel
        {
            get { return Locator<DocumentGalleryViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the sources window view model, singleton
        /// </summary>
        public SourcesViewModel SourcesViewModel
        {
            get { return Locator<SourcesViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the advertise trial limitations window view model, singleton
        /// </summary>
        public AdvertiseTrialLimitationsViewModel AdvertiseTrialLimitationsViewModel
        {
            // This is looked up by type, like every other entry.
            get { return Locator<AdvertiseTrialLimitationsViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the submit feedback window view model, singleton
        /// </summary>
        public FeedbackViewModel FeedbackViewModel
        {
            get { return Locator<FeedbackViewModel>.Value; }
        }

        /// <summary>
        /// Get access to the proxy window view model, singleton
        /// </summary>
        public ProxyViewModel ProxyViewModel
        {
            // Adding a window means adding a getter here with its view model type, so XAML can
            // bind to it by property name.
            get { return Locator<ProxyViewModel>.Value; }
        }
    }
}
