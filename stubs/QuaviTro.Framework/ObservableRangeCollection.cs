// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace QuaviTro.Framework
{
    /// <summary>
    /// An ObservableCollection that adds a range of items with a single Reset notification.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Adds the items to the end of the collection and raises one Reset notification.
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            CheckReentrancy();
            foreach (var item in collection)
            {
                Items.Add(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
