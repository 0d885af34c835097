/*
 * Keeps a crawler's settings as bindable properties whose setters each write one backing field and
 * then call OnPropertyChanged, which passes the calling property's name to PropertyChanged
 * subscribers. TraverseEntireWebsite is the only setter with a side effect: it also sets
 * IsSearchToFixedDepthVisible to the opposite value. Clear and Update both go through the public
 * setters rather than the fields, so bound views see every reset or copy one property at a time.
 * Both must assign IsSearchToFixedDepthVisible after TraverseEntireWebsite for their result to
 * hold.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using QuaviTro.WebBandit.Annotations;

namespace QuaviTro.WebBandit.Models.Models
{
    /// <summary>
    /// Holds the crawl settings for binding. Every setter stores its value and raises
    /// PropertyChanged without comparing it to the old one, so assigning an unchanged value still
    /// notifies views. Nothing here checks ranges or takes a lock.
    /// </summary>
    public class CrawlerSettingsModel : INotifyPropertyChanged, IUpdate<CrawlerSettingsModel>, IModel
    {
        /// <summary>
        /// Each field is written only inside its own property's setter, so no change to a setting
        /// bypasses a notification.
        /// </summary>
        private bool _traverseExternalPages;
        private bool _traverseEntireWebsite;
        /// <summary>
        /// A new instance holds false here and false in _traverseEntireWebsite, so the two do not
        /// follow the inverse rule until the TraverseEntireWebsite setter runs; Clear leaves them
        /// both false as well.
        /// </summary>
        private bool _isSearchToFixedDepthVisible;
        /// <summary>
        /// Nothing in this class ties this depth to _maxCrawlDepth below; each is set, cleared and
        /// copied on its own, and this one is a long while that one is an int.
        /// </summary>
        private long _traverseWebsiteToDepth;
        private long _crawlDurationInSeconds;
        private bool _traverseExternalPagesLinks;
        private bool _respectRobotsText;
        private bool _uriRecrawling;
        /// <summary>
        /// An int like most other limits here; Clear stores 0, and this class treats 0 like any
        /// other value.
        /// </summary>
        private int _maximumConcurrentThreads;
        private long _maximumPagesToCrawl;
        private long _maximumPagesToCrawlPerDomain;
        private int _minimumCrawlDelayPerDomainInMilliseconds;
        /// <summary>
        /// Starts as null on a new instance and can hold null after Clear or Update, so readers
        /// must allow for it.
        /// </summary>
        private string _userAgentString;
        private int _maximumMemoryUsageInMb;
        private int _maximumMemoryUsageCacheTimeInSeconds;
        private bool _enableCrawlerLog;
        private int _httpRequestMaxAutoRedirects;
        private int _httpRequestTimeoutInSeconds;
        private bool _isForcedLinkParsingEnabled;
        private bool _isHttpRequestAutoRedirectsEnabled;
        private int _minAvailableMemoryRequiredInMb;
        private int _httpServicePointConnectionLimit;
        private bool _isRespectAnchorRelNoFollowEnabled;
        private bool _isHttpRequestAutomaticDecompressionEnabled;
        private bool _isRespectMetaRobotsNoFollowEnabled;
        private int _maxCrawlDepth;
        private long _maxPageSizeInBytes;
        /// <summary>
        /// Null on a new instance until Clear or a setter assigns it.
        /// </summary>
        private string _robotsDotTextUserAgentString;
        private int _maxRobotsDotTextCrawlDelayInSeconds;

        #region Properties

        public bool TraverseExternalPages
        {
            // Getters return the field directly and raise nothing, so reading a setting never
            // notifies.
            get { return _traverseExternalPages; }
            set
            {
                _traverseExternalPages = value;
                // With no argument, CallerMemberName makes the compiler pass
                // "TraverseExternalPages", this property's name, so views bound to it refresh;
                // every other setter relies on the same mechanism.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Example: assigning true twice raises four notifications, two per call, because neither
        /// this setter nor the nested one compares the new value to the stored one.
        /// </summary>
        public bool TraverseEntireWebsite
        {
            get { return _traverseEntireWebsite; }
            set
            {
                _traverseEntireWebsite = value;
                // Keeps the fixed-depth option visible only while the whole site is not traversed.
                // The field above is already stored, so a handler of this change reads the new
                // TraverseEntireWebsite value, even though that property's own event comes second.
                IsSearchToFixedDepthVisible = !_traverseEntireWebsite;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Besides the TraverseEntireWebsite setter, Clear and Update also assign this directly,
        /// and their assignment comes last.
        /// </summary>
        public bool IsSearchToFixedDepthVisible
        {
            get { return _isSearchToFixedDepthVisible; }
            set
            {
                // Writing here leaves _traverseEntireWebsite alone, so the link runs one way:
                // TraverseEntireWebsite drives this flag, never the reverse.
                _isSearchToFixedDepthVisible = value;
                OnPropertyChanged();
            }
        }

        public long TraverseWebsiteToDepth
        {
            get { return _traverseWebsiteToDepth; }
            set
            {
                _traverseWebsiteToDepth = value;
                OnPropertyChanged();
            }
        }

        public long CrawlDurationInSeconds
        {
            get { return _crawlDurationInSeconds; }
            set
            {
                _crawlDurationInSeconds = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Separate from TraverseExternalPages; setting either flag leaves the other unchanged.
        /// </summary>
        public bool TraverseExternalPagesLinks
        {
            get { return _traverseExternalPagesLinks; }
            set
            {
                _traverseExternalPagesLinks = value;
                OnPropertyChanged();
            }
        }

        public bool RespectRobotsText
        {
            get { return _respectRobotsText; }
            set
            {
                _respectRobotsText = value;
                OnPropertyChanged();
            }
        }

        public bool UriRecrawling
        {
            get { return _uriRecrawling; }
            set
            {
                _uriRecrawling = value;
                OnPropertyChanged();
            }
        }

        public int MaximumConcurrentThreads
        {
            get { return _maximumConcurrentThreads; }
            set
            {
                _maximumConcurrentThreads = value;
                OnPropertyChanged();
            }
        }

        public long MaximumPagesToCrawl
        {
            get { return _maximumPagesToCrawl; }
            set
            {
                _maximumPagesToCrawl = value;
                OnPropertyChanged();
            }
        }

        public long MaximumPagesToCrawlPerDomain
        {
            get { return _maximumPagesToCrawlPerDomain; }
            set
            {
                _maximumPagesToCrawlPerDomain = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stored in milliseconds, while the other durations here are in seconds, as the property
        /// names state; Update copies the number without converting units.
        /// </summary>
        public int MinimumCrawlDelayPerDomainInMilliseconds
        {
            get { return _minimumCrawlDelayPerDomainInMilliseconds; }
            set
            {
                _minimumCrawlDelayPerDomainInMilliseconds = value;
                OnPropertyChanged();
            }
        }

        public string UserAgentString
        {
            get { return _userAgentString; }
            set
            {
                _userAgentString = value;
                OnPropertyChanged();
            }
        }

        public int MaximumMemoryUsageInMb
        {
            get { return _maximumMemoryUsageInMb; }
            set
            {
                _maximumMemoryUsageInMb = value;
                OnPropertyChanged();
            }
        }

        public int MaximumMemoryUsageCacheTimeInSeconds
        {
            get { return _maximumMemoryUsageCacheTimeInSeconds; }
            set
            {
                _maximumMemoryUsageCacheTimeInSeconds = value;
                OnPropertyChanged();
            }
        }

        public bool EnableCrawlerLog
        {
            get { return _enableCrawlerLog; }
            set
            {
                _enableCrawlerLog = value;
                OnPropertyChanged();
            }
        }

        public int HttpRequestMaxAutoRedirects
        {
            get { return _httpRequestMaxAutoRedirects; }
            set
            {
                _httpRequestMaxAutoRedirects = value;
                OnPropertyChanged();
            }
        }

        public int HttpRequestTimeoutInSeconds
        {
            get { return _httpRequestTimeoutInSeconds; }
            set
            {
                _httpRequestTimeoutInSeconds = value;
                OnPropertyChanged();
            }
        }

        public bool IsForcedLinkParsingEnabled
        {
            get { return _isForcedLinkParsingEnabled; }
            set
            {
                _isForcedLinkParsingEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Separate from HttpRequestMaxAutoRedirects: turning this off does not reset that count,
        /// and Clear sets each to its zero value independently.
        /// </summary>
        public bool IsHttpRequestAutoRedirectsEnabled
        {
            get { return _isHttpRequestAutoRedirectsEnabled; }
            set
            {
                _isHttpRequestAutoRedirectsEnabled = value;
                OnPropertyChanged();
            }
        }

        public int MinAvailableMemoryRequiredInMb
        {
            get { return _minAvailableMemoryRequiredInMb; }
            set
            {
                _minAvailableMemoryRequiredInMb = value;
                OnPropertyChanged();
            }
        }

        public int HttpServicePointConnectionLimit
        {
            get { return _httpServicePointConnectionLimit; }
            set
            {
                _httpServicePointConnectionLimit = value;
                OnPropertyChanged();
            }
        }

        public bool IsRespectAnchorRelNoFollowEnabled
        {
            get { return _isRespectAnchorRelNoFollowEnabled; }
            set
            {
                _isRespectAnchorRelNoFollowEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool IsHttpRequestAutomaticDecompressionEnabled
        {
            get { return _isHttpRequestAutomaticDecompressionEnabled; }
            set
            {
                _isHttpRequestAutomaticDecompressionEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool IsRespectMetaRobotsNoFollowEnabled
        {
            get { return _isRespectMetaRobotsNoFollowEnabled; }
            set
            {
                _isRespectMetaRobotsNoFollowEnabled = value;
                OnPropertyChanged();
            }
        }

        public int MaxCrawlDepth
        {
            get { return _maxCrawlDepth; }
            set
            {
                _maxCrawlDepth = value;
                OnPropertyChanged();
            }
        }

        public long MaxPageSizeInBytes
        {
            get { return _maxPageSizeInBytes; }
            set
            {
                _maxPageSizeInBytes = value;
                OnPropertyChanged();
            }
        }

        public string RobotsDotTextUserAgentString
        {
            get { return _robotsDotTextUserAgentString; }
            set
            {
                _robotsDotTextUserAgentString = value;
                OnPropertyChanged();
            }
        }

        public int MaxRobotsDotTextCrawlDelayInSeconds
        {
            get { return _maxRobotsDotTextCrawlDelayInSeconds; }
            set
            {
                _maxRobotsDotTextCrawlDelayInSeconds = value;
                OnPropertyChanged();
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Raised on whichever thread runs a setter. Nothing here marshals the call to the UI
        /// thread.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Protected Methods

        /// <summary>
        /// Virtual, so a derived class can override it to observe every setting change; an override
        /// that skips the base call stops PropertyChanged from being raised.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local means the null check and the call use the same
            // instance, even if another thread removes the last handler in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                // Handlers run synchronously inside the setter, after the field is stored, so they
                // read the new value. An exception from a handler leaves the field changed,
                // propagates out of the setter and, during Clear or Update, stops the remaining
                // assignments.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Resets every setting to false, zero or an empty value. Each assignment raises its own
        /// notification, and TraverseEntireWebsite raises one more for IsSearchToFixedDepthVisible.
        /// The 29 assignments therefore give 30 notifications.
        /// </summary>
        public void Clear()
        {
            // Assignments run one after another with a notification each, so a handler that reads
            // other properties midway sees some already reset and the rest still holding old
            // values.
            TraverseExternalPages = false;
            // Example: starting from true, this stores false, sets IsSearchToFixedDepthVisible to
            // true and raises its event, then raises TraverseEntireWebsite's event; the next line
            // then raises a third event with visibility false.
            TraverseEntireWebsite = false;
            // Must follow the previous line. Setting TraverseEntireWebsite to false turns
            // IsSearchToFixedDepthVisible on, and this line turns it back off. Moving or removing
            // it leaves the fixed-depth option visible after a reset.
            IsSearchToFixedDepthVisible = false;
            // The remaining assignments have no side effects, so their order affects only the
            // sequence of events, not the final state.
            TraverseWebsiteToDepth = 0;
            CrawlDurationInSeconds = 0;
            TraverseExternalPagesLinks = false;
            RespectRobotsText = false;
            UriRecrawling = false;
            MaximumConcurrentThreads = 0;
            MaximumPagesToCrawl = 0;
            MaximumPagesToCrawlPerDomain = 0;
            MinimumCrawlDelayPerDomainInMilliseconds = 0;
            MaximumMemoryUsageInMb = 0;
            MaximumMemoryUsageCacheTimeInSeconds = 0;
            // This becomes null, while RobotsDotTextUserAgentString below becomes an empty string.
            // Code reading the two after a reset has to handle both forms.
            UserAgentString = null;
            EnableCrawlerLog = false;
            HttpRequestMaxAutoRedirects = 0;
            HttpRequestTimeoutInSeconds = 0;
            IsForcedLinkParsingEnabled = false;
            IsHttpRequestAutoRedirectsEnabled = false;
            MinAvailableMemoryRequiredInMb = 0;
            HttpServicePointConnectionLimit = 0;
            IsRespectAnchorRelNoFollowEnabled = false;
            IsHttpRequestAutomaticDecompressionEnabled = false;
            IsRespectMetaRobotsNoFollowEnabled = false;
            MaxCrawlDepth = 0;
            MaxPageSizeInBytes = 0;
            RobotsDotTextUserAgentString = string.Empty;
            // Once this returns, every field holds its type's default value except
            // _robotsDotTextUserAgentString, which is an empty string instead of null.
            MaxRobotsDotTextCrawlDelayInSeconds = 0;
        }

        /// <summary>
        /// Copies every setting from replacement, which is only read. A null replacement is ignored
        /// and raises no notifications. A full copy raises 30 notifications, the same as Clear.
        /// </summary>
        public void Update(CrawlerSettingsModel replacement)
        {
            // Only replacement itself is checked for null; null strings inside it are copied as
            // they are.
            if (replacement != null)
            {
                // Each line reads replacement through a getter, which raises nothing, and writes
                // through this model's setter, so notifications come only from this model.
                TraverseExternalPages = replacement.TraverseExternalPages;
                // Example: if replacement has TraverseEntireWebsite true and
                // IsSearchToFixedDepthVisible true, this line briefly sets visibility false with
                // an event, and the next line raises a second event setting it back to true.
                TraverseEntireWebsite = replacement.TraverseEntireWebsite;
                // Must follow the previous line, so that the copied visibility overwrites the
                // value derived from TraverseEntireWebsite. Afterwards this model matches
                // replacement exactly, even when replacement's two values do not follow the
                // inverse rule.
                IsSearchToFixedDepthVisible = replacement.IsSearchToFixedDepthVisible;
                // From here on no copied value has side effects, so the remaining lines could be
                // reordered without changing the final state, only the order of events.
                TraverseWebsiteToDepth = replacement.TraverseWebsiteToDepth;
                CrawlDurationInSeconds = replacement.CrawlDurationInSeconds;
                TraverseExternalPagesLinks = replacement.TraverseExternalPagesLinks;
                RespectRobotsText = replacement.RespectRobotsText;
                UriRecrawling = replacement.UriRecrawling;
                MaximumConcurrentThreads = replacement.MaximumConcurrentThreads;
                MaximumPagesToCrawl = replacement.MaximumPagesToCrawl;
                MaximumPagesToCrawlPerDomain = replacement.MaximumPagesToCrawlPerDomain;
                MinimumCrawlDelayPerDomainInMilliseconds = replacement.MinimumCrawlDelayPerDomainInMilliseconds;
                MaximumMemoryUsageInMb = replacement.MaximumMemoryUsageInMb;
                MaximumMemoryUsageCacheTimeInSeconds = replacement.MaximumMemoryUsageCacheTimeInSeconds;
                // Strings are immutable, so sharing the reference means a later change to one
                // model's string cannot alter the other model.
                UserAgentString = replacement.UserAgentString;
                EnableCrawlerLog = replacement.EnableCrawlerLog;
                HttpRequestMaxAutoRedirects = replacement.HttpRequestMaxAutoRedirects;
                HttpRequestTimeoutInSeconds = replacement.HttpRequestTimeoutInSeconds;
                IsForcedLinkParsingEnabled = replacement.IsForcedLinkParsingEnabled;
                IsHttpRequestAutoRedirectsEnabled = replacement.IsHttpRequestAutoRedirectsEnabled;
                MinAvailableMemoryRequiredInMb = replacement.MinAvailableMemoryRequiredInMb;
                HttpServicePointConnectionLimit = replacement.HttpServicePointConnectionLimit;
                IsRespectAnchorRelNoFollowEnabled = replacement.IsRespectAnchorRelNoFollowEnabled;
                IsHttpRequestAutomaticDecompressionEnabled = replacement.IsHttpRequestAutomaticDecompressionEnabled;
                IsRespectMetaRobotsNoFollowEnabled = replacement.IsRespectMetaRobotsNoFollowEnabled;
                MaxCrawlDepth = replacement.MaxCrawlDepth;
                MaxPageSizeInBytes = replacement.MaxPageSizeInBytes;
                RobotsDotTextUserAgentString = replacement.RobotsDotTextUserAgentString;
                // As in Clear, the copy is not atomic: a handler or another thread reading this
                // model before this last line finishes sees part old and part copied settings.
                MaxRobotsDotTextCrawlDelayInSeconds = replacement.MaxRobotsDotTextCrawlDelayInSeconds;
            }
        }

        #endregion Public Methods
    }
}
