namespace QuaviTro.WebBandit.Models.Models
{
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Annotations;
    using Framework;

    /// <seealso cref="INotifyPropertyChanged" />
    /// <seealso cref="IUpdate{ProxyModel}" />
    public class ProxyModel : INotifyPropertyChanged, INotifyCollectionChanged, IUpdate<ProxyModel>
    {
        private ObservableRangeCollection<ProxyServer> _proxyServers;

        private bool _useProxyServer;

        private bool _cycleProxyServers;

        private int _pageCycleInterval;

        /// <summary>
        ///   Gets or sets a value indicating whether [use proxy server].
        /// </summary>
        /// <value><c>true</c> if [use proxy server]; otherwise, <c>false</c>.</value>
        public bool UseProxyServer
        {
            get
            {
                return _useProxyServer;
            }
            set {
                _useProxyServer = value;
                OnPropertyChanged();
            }
        }

        public bool CycleProxyServers
        {
            get {
                return _cycleProxyServers;
            }
            set {
                _cycleProxyServers = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Clear sets this to 10. No range check, so 0 or negative values are stored as given.
        /// </summary>
        public int PageCycleInterval
        {
            get {
                return _pageCycleInterval;
            }
            set
            {
                _pageCycleInterval = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<ProxyServer> ProxyServers
        { get {
                return _proxyServers;
            }
            set {
                _proxyServers = value;
                // Raises CollectionChanged with null event args instead of PropertyChanged.
                // Handlers must accept null args.
                OnCollectionChanged(null);
            }
        }

        /// <summary>Initializes a new instance of the <see cref="ProxyModel"/> class.</summary>
        public ProxyModel()
        {
            // After construction ProxyServers is a new, empty collection, never null.
            Clear();
        }

        /// <summary>Empties this instance.</summary>
        public void Clear()
        {
            UseProxyServer = false;
            CycleProxyServers = false;
            PageCycleInterval = 10;
            // A new collection replaces the old one rather than emptying it, so anyone holding the
            // old collection still sees its items.
            ProxyServers = new ObservableRangeCollection<ProxyServer>();
        }

        /// <summary>Updates from replacement.</summary>
        /// <param name="replacement">The replacement.</param>
        public void Update(ProxyModel replacement)
        {
            if (replacement != null)
            {
                UseProxyServer = replacement.UseProxyServer;
                CycleProxyServers = replacement.CycleProxyServers;
                PageCycleInterval = replacement.PageCycleInterval;

                if (replacement.ProxyServers != null)
                {
                    // Existing servers are removed first, so the list ends up as the replacement's.
                    // ProxyServers must be non-null here.
                    ProxyServers.Clear();
                    ProxyServers.AddRange(replacement.ProxyServers);
                }
            }
        }

        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Notifies the property changed.</summary>
        /// <param name="propertyName">The name of the property.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Occurs when the collection changes.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>Raises the <see cref="CollectionChanged" /> event.</summary>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
    }
}
