/*
 * Backs the main window. The constructor first sets the default panel and tab state, then takes
 * shared models and the MinerManager from Locator and derives the trial flag from
 * ApplicationLicenseManager. It then builds the Miners and ViewMinerArtifacts collections from the
 * manager's lists and registers each one for cross-thread WPF binding. Scalar setters store the
 * value and raise PropertyChanged, while the two collection setters swap the collection under a
 * lock and raise CollectionChanged. Some setters drive others: ShowCrawledPages and ShowEvents set
 * their tab-enabled flags, and MainTitle also updates the main window's title.
 */
using QuaviTro.Framework;
using QuaviTro.Framework.Threading;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.WebBandit.Annotations;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.License.Validation;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Domain.Context.Miner;
using QuaviTro.WebBandit.Models;
using QuaviTro.WebBandit.Models.Models;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace QuaviTro.WebBandit.UI.ViewModels
{
    public class MainViewModel : INotifyPropertyChanged, INotifyCollectionChanged
    {
        /// <summary>
        /// Assigned only in the constructor, from the Locator; its Miners and
        /// DisplayMiningArtifacts seed the two bound collections.
        /// </summary>
        public readonly MinerManager MinerManager;
        private bool _isSourcesContentVisible;
        private bool _isMinersContentVisible;
        private bool _isSettingsContentVisible;
        private bool _isStatisticsContentVisible;
        private bool _isTrialVersion;
        private ObservableRangeCollection<IMiner> _miners;
        private EventLogManager _eventLog;
        private CrawlerModel _crawlingDetails;
        private ApplicationActivityViewModel _activity;
        private InfobarModel _infobar;
        private FileViewModel _fileDetails;
        private bool _showEvents;
        private bool _showCrawledPages;
        private bool _isCrawledPagesTabEnabled;
        private bool _isEventsTabEnabled;
        private LicenseViewModel _licenseViewModel;
        private bool _hasStarted;
        private string _mainTitle;
        private ObservableRangeCollection<IViewMinerArtifacts> _viewMinerArtifacts;

        public bool IsTrialVersion
        {
            get { return _isTrialVersion; }
            set { _isTrialVersion = value; OnPropertyChanged("IsTrialVersion"); }
        }

        public bool IsSourcesContentVisible
        {
            get { return _isSourcesContentVisible; }
            set { _isSourcesContentVisible = value; OnPropertyChanged("IsSourcesContentVisible"); }
        }

        public bool IsMinersContentVisible
        {
            get { return _isMinersContentVisible; }
            set { _isMinersContentVisible = value; OnPropertyChanged("IsMinersContentVisible"); }
        }

        public bool IsSettingsContentVisible
        {
            get { return _isSettingsContentVisible; }
            set { _isSettingsContentVisible = value; OnPropertyChanged("IsSettingsContentVisible"); }
        }

        public bool IsStatisticsContentVisible
        {
            get { return _isStatisticsContentVisible; }
            set { _isStatisticsContentVisible = value; OnPropertyChanged("IsStatisticsContentVisible"); }
        }

        public ObservableRangeCollection<IMiner> Miners
        {
            get { return _miners; }
            set
            {
                // The collection is replaced under a lock from SynchronizationLock keyed by what
                // Naming.GetMethodKey() returns. Listeners then get CollectionChanged with null
                // event arguments, not a specific action, so any handler has to allow for a null
                // e.
                lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
                {
                    _miners = value;
                    OnCollectionChanged(null);
                }
            }
        }

        public ObservableRangeCollection<IViewMinerArtifacts> ViewMinerArtifacts
        {
            get { return _viewMinerArtifacts; }
            set
            {
                // This is the same locked swap and null-argument CollectionChanged as in Miners.
                lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
                {
                    _viewMinerArtifacts = value;
                    OnCollectionChanged(null);
                }
            }
        }

        public EventLogManager EventLog
        {
            get { return _eventLog; }
            set { _eventLog = value; OnPropertyChanged("EventLog"); }
        }

        public CrawlerModel CrawlingDetails
        {
            get { return _crawlingDetails; }
            set { _crawlingDetails = value; OnPropertyChanged("CrawlingDetails"); }
        }

        public ApplicationActivityViewModel Activity
        {
            get { return _activity; }
            set { _activity = value; OnPropertyChanged("Activity"); }
        }

        public InfobarModel Infobar
        {
            get { return _infobar; }
            set { _infobar = value; OnPropertyChanged("Infobar"); }
        }

        public FileViewModel FileDetails
        {
            get { return _fileDetails; }
            set { _fileDetails = value; OnPropertyChanged("FileDetails"); }
        }

        public LicenseViewModel LicenseViewModel
        {
            get { return _licenseViewModel; }
            set { _licenseViewModel = value; OnPropertyChanged("LicenseViewModel"); }
        }

        public bool ShowCrawledPages
        {
            get { return _showCrawledPages; }
            set
            {
                _showCrawledPages = value;
                // The coupling is inverse: showing crawled pages disables their tab, so true gives
                // IsCrawledPagesTabEnabled false. The tab flag's notification is raised before the
                // one for ShowCrawledPages.
                IsCrawledPagesTabEnabled = !ShowCrawledPages;
                OnPropertyChanged("ShowCrawledPages");
            }
        }

        public bool IsCrawledPagesTabEnabled
        {
            get { return _isCrawledPagesTabEnabled; }
            set
            {
                _isCrawledPagesTabEnabled = value;
                OnPropertyChanged("IsCrawledPagesTabEnabled");
            }
        }

        public bool ShowEvents
        {
            get { return _showEvents; }
            set
            {
                _showEvents = value;
                // Unlike ShowCrawledPages, this mirrors the value, so setting ShowEvents to false
                // also disables the events tab.
                IsEventsTabEnabled = ShowEvents;
                OnPropertyChanged("ShowEvents");
            }
        }

        public bool IsEventsTabEnabled
        {
            get { return _isEventsTabEnabled; }
            set
            {
                _isEventsTabEnabled = value;
                OnPropertyChanged("IsEventsTabEnabled");
            }
        }

        public bool HasStarted
        {
            get { return _hasStarted; }
            set { _hasStarted = value; OnPropertyChanged("HasStarted"); }
        }

        public string MainTitle
        {
            get { return _mainTitle; }
            set
            {
                _mainTitle = value;
                // The title is also written straight onto the main window, so the window shows it
                // even where nothing binds to MainTitle. While no main window is set, only the
                // property changes.
                if (Application.Current.MainWindow != null) Application.Current.MainWindow.Title = value;
                OnPropertyChanged("MainTitle");
            }
        }


        public MainViewModel()
        {
            // This runs first, while nothing can have subscribed yet, so these setters store their
            // values without any notification reaching a handler.
            SetupInitialUiState();

            EventLog = Locator<EventLogManager>.Value;
            CrawlingDetails = Locator<CrawlerModel>.Value;
            Activity = Locator<ApplicationActivityViewModel>.Value;
            Infobar = Locator<InfobarModel>.Value;
            FileDetails = Locator<FileViewModel>.Value;
            LicenseViewModel = Locator<LicenseViewModel>.Value;
            MinerManager = Locator<MinerManager>.Value;
            var licenseManager = Locator<ApplicationLicenseManager>.Value;
            // Trial mode needs both a license and a trial license, so an unlicensed app reports
            // false here.
            IsTrialVersion = licenseManager.IsLicensed && ApplicationLicenseManager.IsTrialLicense(licenseManager.License);

            Miners = new ObservableRangeCollection<IMiner>(MinerManager.Miners);
            // WPF's EnableCollectionSynchronization lets views bound to Miners read it while other
            // threads change it, as long as those threads take the same lock object. Here that is
            // the one SynchronizationLock returns for the IMiner type-name key.
            BindingOperations.EnableCollectionSynchronization(Miners,
                SynchronizationLock.GetLock(Naming.GetMethodKey(typeof(IMiner).FullName)));

            ViewMinerArtifacts = new ObservableRangeCollection<IViewMinerArtifacts>(MinerManager.DisplayMiningArtifacts);
            // This is the same cross-thread binding setup, with a lock keyed by the
            // IViewMinerArtifacts type name.
            BindingOperations.EnableCollectionSynchronization(ViewMinerArtifacts,
                SynchronizationLock.GetLock(Naming.GetMethodKey(typeof(IViewMinerArtifacts).FullName)));
        }

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion


        #region Methods

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation. When no name is passed,
            // CallerMemberName fills in the calling member.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null) handler(this, e);
        }

        public void SetupInitialUiState()
        {
            // In the default layout only the statistics panel is visible and both tabs are
            // enabled. ShowEvents true sets IsEventsTabEnabled to true again, and ShowCrawledPages
            // keeps its current value. If this is called again later, each setter raises its
            // notification.
            IsStatisticsContentVisible = true;
            IsSourcesContentVisible = false;
            IsMinersContentVisible = false;
            IsSettingsContentVisible = false;
            IsEventsTabEnabled = true;
            IsCrawledPagesTabEnabled = true;
            ShowEvents = true;
        }
        #endregion
    }
}
