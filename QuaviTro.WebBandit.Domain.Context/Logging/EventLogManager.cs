/*
 * Keeps the in-memory list of EventEntry items that the UI binds to and that other threads add to.
 * Add and Clear take the class-level lock that the constructor registers with WPF. Add also
 * forwards each message to DataRegistrar's system log after releasing that lock.
 */
using System.Collections.Specialized;
using System.Windows.Data;
using QuaviTro.Framework;
using QuaviTro.Framework.Threading;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.Audit;

namespace QuaviTro.WebBandit.Domain.Context.Logging
{
    public class EventLogManager : INotifyCollectionChanged
    {
        #region Fields

        private ObservableRangeCollection<EventEntry> _logger;

        #endregion


        #region Properties

        public ObservableRangeCollection<EventEntry> Logger
        {
            get { return _logger; }
            set
            {
                lock (SynchronizationLock.GetLock(Naming.GetMethodKey(null)))
                {
                    _logger = value;
                }
                // Raises this class's CollectionChanged with null event arguments on every
                // assignment, including the one in the constructor, which runs before any handler
                // can be attached.
                OnCollectionChanged(null);
            }
        }

        #endregion

        #region Constructors

        public EventLogManager()
        {
            Logger = new ObservableRangeCollection<EventEntry>();
            // Lets WPF bind to Logger while other threads add to it. Those threads must hold a
            // lock, and this registers the class-level lock that Add and Clear take.
            BindingOperations.EnableCollectionSynchronization(Logger,
                SynchronizationLock.GetLock(Naming.GetClassKey<EventLogManager>(string.Empty)));
        }

        #endregion


        #region Methods

        public void Add(EventEntry entry)
        {
            lock (SynchronizationLock.GetLock(Naming.GetClassKey<EventLogManager>(string.Empty)))
            {
                Logger.Add(entry);
            }

            // Called outside the lock, so queuing the log write does not hold the lock that the UI
            // and other writers share.
            Locator<DataRegistrar>.Value.SystemLog(entry.Message);
        }

        public void Clear()
        {
            lock (SynchronizationLock.GetLock(Naming.GetClassKey<EventLogManager>(string.Empty)))
            {
                Logger.Clear();
            }
        }

        #endregion


        #region Event Handlers

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // With no handlers attached the event field is null, hence the check.
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }
        #endregion
    }
}
