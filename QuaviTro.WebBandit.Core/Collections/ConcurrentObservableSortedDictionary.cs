using System.Collections;
using System.Collections.Generic;

namespace QuaviTro.WebBandit.Core.Collections
{
    /// <summary>
    /// An observable dictionary sorted by its keys, which several threads may change at once.
    /// </summary>
    public class ConcurrentObservableSortedDictionary<TKey, TValue> : ObservableSortedDictionary<TKey, TValue>
    {
        /// <summary>
        /// Constructor to initialise a new instance sorted by the key comparer
        /// </summary>
        public ConcurrentObservableSortedDictionary(IComparer<TKey> comparer) : base(new EntryComparer(comparer))
        {
        }

        /// <summary>
        /// Compares two entries by their keys
        /// </summary>
        class EntryComparer : IComparer<DictionaryEntry>
        {
            public EntryComparer(IComparer<TKey> comparer)
            {
                _comparer = comparer;
            }

            public int Compare(DictionaryEntry entry1, DictionaryEntry entry2)
            {
                return _comparer.Compare((TKey) entry1.Key, (TKey) entry2.Key);
            }

            private readonly IComparer<TKey> _comparer;
        }
    }
}
