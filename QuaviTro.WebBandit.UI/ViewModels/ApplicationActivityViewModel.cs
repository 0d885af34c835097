/*
 * Keeps the mining state, the last activity time and the run-time list for binding. The two scalar
 * values raise PropertyChanged, while swapping the list instance raises CollectionChanged on this
 * object. Clear resets all three values and creates a fresh list. Update copies another instance's
 * values, refilling the current list when there is one. Each list these two methods create is
 * registered for WPF collection synchronization under a lock keyed by the list type's full name,
 * so writers on other threads must take that same lock.
 */
using QuaviTro.Framework;
using QuaviTro.Framework.Threading;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.WebBandit.Annotations;
using QuaviTro.WebBandit.Models;
using QuaviTro.WebBandit.Models.ValueTypes;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Data;

namespace QuaviTro.WebBandit.UI.ViewModels
{
    /// <summary>
    /// Holds the mining state, the last activity time and the run-time history.
    /// </summary>
    public class ApplicationActivityViewModel : INotifyPropertyChanged, INotifyCollectionChanged, IUpdate<ApplicationActivityViewModel>
    {
        private MiningState _miningState;
        private DateTime _activityDate;
        private ObservableRangeCollection<MiningRunTime> _miningRunTimes;

        /// <summary>
        /// Holds a MiningState value rather than a flag; Clear sets it to Ready.
        /// </summary>
        public MiningState IsRunning
        {
            get { return _miningState; }
            set { _miningState = value; OnPropertyChanged("IsRunning"); }
        }

        public DateTime ActivityDate
        {
            get { return _activityDate; }
            set { _activityDate = value; OnPropertyChanged("ActivityDate"); }
        }

        public ObservableRangeCollection<MiningRunTime> MiningRunTimes
        {
            get { return _miningRunTimes; }
            set
            {
                _miningRunTimes = value;

                // Swapping the instance raises CollectionChanged with null arguments instead of
                // PropertyChanged for this property.
                OnCollectionChanged(null);
            }
        }
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion


        #region Methods

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local so that the null check and the call see the same
            // delegate, even if a handler is removed on another thread in between.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null) handler(this, e);
        }

        public void Clear()
        {
            IsRunning = MiningState.Ready;
            // DateTime.MinValue stands for "no activity yet".
            ActivityDate = DateTime.MinValue;
            // A new collection instance needs its own synchronization registration, so it is
            // registered again straight after creation.
            MiningRunTimes = new ObservableRangeCollection<MiningRunTime>();
            // The lock object is looked up by the collection type's full name, so it is the same
            // object that Update uses when it creates a list.
            BindingOperations.EnableCollectionSynchronization(MiningRunTimes,
            SynchronizationLock.GetLock(Naming.GetMethodKey(MiningRunTimes.GetType().FullName)));
        }

        /// <summary>
        /// A null replacement is ignored and changes nothing.
        /// </summary>
        public void Update(ApplicationActivityViewModel replacement)
        {
            if (replacement != null)
            {
                IsRunning = replacement.IsRunning;
                ActivityDate = replacement.ActivityDate;
                // The list stays null until Clear or this method has created one.
                if (MiningRunTimes != null)
                {
                    // Existing items are cleared and refilled in place, so bound views keep the
                    // same instance and its synchronization registration.
                    MiningRunTimes.Clear();
                    MiningRunTimes.AddRange(replacement.MiningRunTimes);
                }
                else
                {
                    // A new list is built from the replacement's items and then needs its own
                    // synchronization registration.
                    MiningRunTimes = new ObservableRangeCollection<MiningRunTime>(replacement.MiningRunTimes);
                    BindingOperations.EnableCollectionSynchronization(MiningRunTimes,
                    SynchronizationLock.GetLock(Naming.GetMethodKey(MiningRunTimes.GetType().FullName)));
                }
            }

        }
        #endregion
    }
}
