/*
 * Keeps the pairs as DictionaryEntry items in one list ordered by the entry comparer; each lookup
 * scans that list for an entry that compares as zero to a probe, and each insert goes before the
 * first greater entry. Reads hand out copies made under the lock, while writes change the list
 * under the lock and then raise a Reset notification once it is released.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace QuaviTro.WebBandit.Core
{
    /// <summary>
    /// A dictionary that keeps its entries sorted by the given comparer and tells its bindings when it changes.
    /// Every change takes a lock on the entries, so it may be changed from several threads.
    /// </summary>
    public class ObservableSortedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor to initialise a new instance sorted by the comparer
        /// </summary>
        /// <param name="comparer">Compares two entries; entries comparing as zero have the same key</param>
        public ObservableSortedDictionary(IComparer<DictionaryEntry> comparer)
        {
            // The comparer also decides key equality: IndexOf probes with a null value, so the
            // comparer should look at keys only.
            _comparer = comparer;
        }

        #region IDictionary

        public TValue this[TKey key]
        {
            get
            {
                TValue value;
                // A missing key throws here, while TryGetValue returns false.
                if (!TryGetValue(key, out value)) throw new KeyNotFoundException();
                return value;
            }
            set
            {
                lock (_entries)
                {
                    // An existing key is overwritten in place, which keeps the order since the key
                    // is the same; a new key is inserted at its sorted position.
                    var index = IndexOf(key);
                    if (index < 0) Insert(key, value);
                    else _entries[index] = new DictionaryEntry(key, value);
                }

                // Raised outside the lock, and after either path, even when the stored value is
                // unchanged.
                OnChanged();
            }
        }

        public ICollection<TKey> Keys
        {
            // A copy in sorted order; later changes do not show in it.
            get { lock (_entries) return _entries.Select(e => (TKey) e.Key).ToList(); }
        }

        public ICollection<TValue> Values
        {
            get { lock (_entries) return _entries.Select(e => (TValue) e.Value).ToList(); }
        }

        public int Count
        {
            get { lock (_entries) return _entries.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(TKey key, TValue value)
        {
            lock (_entries)
            {
                // A duplicate key leaves the list as it was and raises no notification.
                if (IndexOf(key) >= 0) throw new System.ArgumentException("An entry with the same key already exists.");
                Insert(key, value);
            }

            OnChanged();
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public bool ContainsKey(TKey key)
        {
            lock (_entries) return IndexOf(key) >= 0;
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            TValue value;
            // True only when the key exists and its value equals the pair's value by default
            // equality.
            return TryGetValue(item.Key, out value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_entries)
            {
                var index = IndexOf(key);
                value = index < 0 ? default(TValue) : (TValue) _entries[index].Value;
                return index >= 0;
            }
        }

        public bool Remove(TKey key)
        {
            lock (_entries)
            {
                var index = IndexOf(key);
                // A missing key returns false with no notification.
                if (index < 0) return false;
                _entries.RemoveAt(index);
            }

            OnChanged();
            return true;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return Contains(item) && Remove(item.Key);
        }

        public void Clear()
        {
            lock (_entries) _entries.Clear();
            // Notifies even when the list was already empty.
            OnChanged();
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            this.ToList().CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            List<KeyValuePair<TKey, TValue>> snapshot;
            // The snapshot is copied under the lock, so enumeration neither holds the lock nor
            // sees later changes.
            lock (_entries) snapshot = _entries.Select(e => new KeyValuePair<TKey, TValue>((TKey) e.Key, (TValue) e.Value)).ToList();
            return snapshot.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Notifications

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells the bindings that the entries changed: the collection is read anew.
        /// </summary>
        private void OnChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            // Reset carries no items, so bindings reread the whole collection after any change.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion

        private int IndexOf(TKey key)
        {
            var probe = new DictionaryEntry(key, null);
            // Linear scan giving the first entry that compares as zero, or -1.
            return _entries.FindIndex(e => _comparer.Compare(e, probe) == 0);
        }

        private void Insert(TKey key, TValue value)
        {
            var entry = new DictionaryEntry(key, value);
            // For example, with keys 1, 3, 5 and an ascending comparer, inserting 4 finds 5 at
            // index 2 and goes there; inserting 6 finds none, gets -1, and is appended at Count.
            var index = _entries.FindIndex(e => _comparer.Compare(e, entry) > 0);
            _entries.Insert(index < 0 ? _entries.Count : index, entry);
        }

        private readonly IComparer<DictionaryEntry> _comparer;
        private readonly List<DictionaryEntry> _entries = new List<DictionaryEntry>();
    }
}
