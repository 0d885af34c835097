/*
 * Holds the source settings for a search: a flag for searching the entire web and two observable
 * lists of URLs to include and exclude. It reports changes to bound UI through PropertyChanged and
 * CollectionChanged. The constructor calls Clear, which creates both lists on first use and
 * registers each with WPF collection synchronization under a lock from SynchronizationLock. Clear
 * and Update then empty and refill those same list instances in place rather than swapping them,
 * so views bound to the lists keep seeing live data.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using QuaviTro.Framework;
using QuaviTro.Framework.Threading;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.WebBandit.Annotations;
using QuaviTro.WebBandit.Models.ValueTypes;

namespace QuaviTro.WebBandit.Models.Models
{
    public class SourcesModel : INotifyPropertyChanged, INotifyCollectionChanged, IUpdate<SourcesModel>, IModel
    {
        private bool _searchEntireWeb;
        private ObservableRangeCollection<StringValue> _urlsToInclude;
        private ObservableRangeCollection<StringValue> _urlsToExclude;

        #region Constructors

        public SourcesModel()
        {
            Clear();
        }

        #endregion Constructors

        #region Properties

        public bool SearchEntireWeb
        {
            get { return _searchEntireWeb; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged;
                // CallerMemberName supplies the property name.
                _searchEntireWeb = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<StringValue> UrlsToInclude
        {
            get { return _urlsToInclude; }
            set
            {
                // Only the field write is done under the lock that SynchronizationLock returns for
                // the key from Naming.GetMethodKey; the event is raised after the lock is
                // released.
                lock (SynchronizationLock.GetLock(Naming.GetMethodKey(null)))
                {
                    _urlsToInclude = value;
                }

                // Replacing the whole list is reported by raising CollectionChanged on the model
                // itself, with null event arguments.
                OnCollectionChanged(null);
            }
        }

        public ObservableRangeCollection<StringValue> UrlsToExclude
        {
            get { return _urlsToExclude; }
            set
            {
                lock (SynchronizationLock.GetLock(Naming.GetMethodKey(null)))
                {
                    _urlsToExclude = value;
                }

                OnCollectionChanged(null);
            }
        }

        #endregion Properties

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Protected Methods

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot leave a null to invoke.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Protected Methods

        #region Events

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion Events

        #region Protected Methods

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Handlers receive the arguments exactly as passed; the list setters pass null.
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        #endregion Protected Methods

        #region Public Methods

        public void Clear()
        {
            // Goes through the property so bindings are notified of the reset.
            SearchEntireWeb = false;

            // On the first call, from the constructor, both lists are null and take the else
            // branch; later calls empty the existing lists so the synchronized instances that
            // views are bound to stay in place.
            if (UrlsToInclude != null)
            {
                UrlsToInclude.Clear();
            }
            else
            {
                UrlsToInclude = new ObservableRangeCollection<StringValue>();

                // Enables cross-thread binding access for the new list, using a lock keyed on the
                // list type's full name. This runs only when a list is created, so each instance
                // is registered once.
                BindingOperations.EnableCollectionSynchronization(UrlsToInclude,
                    SynchronizationLock.GetLock(Naming.GetMethodKey(UrlsToInclude.GetType().FullName)));
            }

            if (UrlsToExclude != null)
            {
                UrlsToExclude.Clear();
            }
            else
            {
                UrlsToExclude = new ObservableRangeCollection<StringValue>();

                BindingOperations.EnableCollectionSynchronization(UrlsToExclude,
                                    SynchronizationLock.GetLock(Naming.GetMethodKey(UrlsToExclude.GetType().FullName)));
            }
        }

        public void Update(SourcesModel replacement)
        {
            // A null replacement leaves this model unchanged.
            if (replacement != null)
            {
                SearchEntireWeb = replacement.SearchEntireWeb;

                if (UrlsToInclude != null)
                {
                    // Clearing before AddRange makes the contents match the replacement's list:
                    // existing [a, b] with replacement [c] becomes [c].
                    UrlsToInclude.Clear();
                    UrlsToInclude.AddRange(replacement.UrlsToInclude);
                }
                else
                {
                    // Reached only if the list is null, which the constructor's Clear call
                    // prevents unless the setter was later given null. The new list is registered
                    // for synchronization as in Clear.
                    UrlsToInclude = new ObservableRangeCollection<StringValue>(replacement.UrlsToInclude);

                    BindingOperations.EnableCollectionSynchronization(UrlsToInclude,
                        SynchronizationLock.GetLock(Naming.GetMethodKey(UrlsToInclude.GetType().FullName)));
                }

                if (UrlsToExclude != null)
                {
                    UrlsToExclude.Clear();
                    UrlsToExclude.AddRange(replacement.UrlsToExclude);
                }
                else
                {
                    UrlsToExclude = new ObservableRangeCollection<StringValue>(replacement.UrlsToExclude);

                    BindingOperations.EnableCollectionSynchronization(UrlsToExclude,
                                        SynchronizationLock.GetLock(Naming.GetMethodKey(UrlsToExclude.GetType().FullName)));
                }
            }
        }
        #endregion Public Methods
    }
}
