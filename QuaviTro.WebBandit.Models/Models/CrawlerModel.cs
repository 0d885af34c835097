/*
 * Holds crawl output in three observable collections: crawled pages, detailed crawl results and
 * disallowed pages. Clear and Update walk the three in the same order. An existing collection is
 * changed in place, while a missing one is created and registered with
 * BindingOperations.EnableCollectionSynchronization so WPF bindings may read it from other
 * threads. Because the constructor calls Clear, all three exist from construction on unless a
 * setter later assigns null.
 */
using System.Collections.Specialized;
using System.Windows.Data;
using QuaviTro.Framework;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.WebBandit.Models.ValueTypes;
using QuaviTro.Framework.Threading;

namespace QuaviTro.WebBandit.Models.Models
{
    public class CrawlerModel : INotifyCollectionChanged, IUpdate<CrawlerModel>, IModel
    {
        private ObservableRangeCollection<CrawledResultPage> _crawledPages;

        public ObservableRangeCollection<CrawledResultPage> CrawledPages
        {
            get { return _crawledPages; }
            // The setter is public, and a collection assigned here is not registered for
            // cross-thread binding; only Clear and Update make that call, and only for collections
            // they create.
            set
            {
                lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
                {
                    _crawledPages = value;
                };
                // Unlike DisallowedPages, this setter raises the null-argument CollectionChanged
                // after releasing the lock rather than inside it.
                OnCollectionChanged(null);
            }
        }

        private ObservableRangeCollection<CrawlingDetailResult> _crawledResults;

        public ObservableRangeCollection<CrawlingDetailResult> CrawledResults
        {
            get { return _crawledResults; }
            set
            {
                lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
                {
                    _crawledResults = value;
                };
                OnCollectionChanged(null);
            }
        }

        private ObservableRangeCollection<DisallowedReason> _disallowedPages;

        public ObservableRangeCollection<DisallowedReason> DisallowedPages
        {
            get { return _disallowedPages; }
            set
            {
                lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
                {
                    _disallowedPages = value;
                    OnCollectionChanged(null);
                };
            }
        }

        public CrawlerModel()
        {
            Clear();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Clearing in place keeps each existing instance, so its synchronization registration and
        /// any bindings to it stay valid.
        /// </summary>
        public void Clear()
        {
            if (CrawledPages != null)
            {
                CrawledPages.Clear();
            }
            else
            {
                CrawledPages = new ObservableRangeCollection<CrawledResultPage>();
                // The key passed to SynchronizationLock is derived from the collection's full type
                // name, which differs for each of the three collections.
                BindingOperations.EnableCollectionSynchronization(CrawledPages, SynchronizationLock.GetLock(Naming.GetMethodKey(CrawledPages.GetType().FullName)));
            }
            if (CrawledResults != null)
            {
                CrawledResults.Clear();
            }
            else
            {
                CrawledResults = new ObservableRangeCollection<CrawlingDetailResult>();
                BindingOperations.EnableCollectionSynchronization(CrawledResults, SynchronizationLock.GetLock(Naming.GetMethodKey(CrawledResults.GetType().FullName)));
            }
            if (DisallowedPages != null)
            {
                DisallowedPages.Clear();
            }
            else
            {
                DisallowedPages = new ObservableRangeCollection<DisallowedReason>();
                BindingOperations.EnableCollectionSynchronization(DisallowedPages, SynchronizationLock.GetLock(Naming.GetMethodKey(DisallowedPages.GetType().FullName)));
            }
        }

        /// <summary>
        /// Makes each collection mirror the replacement by clearing and refilling existing ones.
        /// For example, after an update holding 3 pages, CrawledPages holds exactly those 3 even if
        /// it held 10 before. A null replacement leaves everything as it was.
        /// </summary>
        public void Update(CrawlerModel replacement)
        {
            if (replacement != null)
            {
                if (CrawledPages != null)
                {
                    CrawledPages.Clear();
                    // Clear then AddRange keeps the same instance, so bindings attached to it see
                    // the new contents instead of a detached collection.
                    CrawledPages.AddRange(replacement.CrawledPages);
                }
                else
                {
                    // Only reached if CrawledPages was set to null from outside; the new
                    // collection copies the replacement's pages and is then registered for
                    // cross-thread binding.
                    CrawledPages = new ObservableRangeCollection<CrawledResultPage>(replacement.CrawledPages);
                    BindingOperations.EnableCollectionSynchronization(CrawledPages, SynchronizationLock.GetLock(Naming.GetMethodKey(CrawledPages.GetType().FullName)));
                }
                if (CrawledResults != null)
                {
                    CrawledResults.Clear();
                    CrawledResults.AddRange(replacement.CrawledResults);
                }
                else
                {
                    CrawledResults = new ObservableRangeCollection<CrawlingDetailResult>(replacement.CrawledResults);
                    BindingOperations.EnableCollectionSynchronization(CrawledResults, SynchronizationLock.GetLock(Naming.GetMethodKey(CrawledResults.GetType().FullName)));
                }
                if (DisallowedPages != null)
                {
                    DisallowedPages.Clear();
                    DisallowedPages.AddRange(replacement.DisallowedPages);
                }
                else
                {
                    DisallowedPages = new ObservableRangeCollection<DisallowedReason>(replacement.DisallowedPages);
                    BindingOperations.EnableCollectionSynchronization(DisallowedPages, SynchronizationLock.GetLock(Naming.GetMethodKey(DisallowedPages.GetType().FullName)));
                }
            }
        }
    }
}
