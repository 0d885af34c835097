namespace QuaviTro.WebBandit.Core
{
    /// <summary>
    /// A class for handling style codes
    /// </summary>
    public class ObservableStyleDictionary : ObservableSortedDictionary<string, System.Windows.Style>
    {
        /// <summary>
        /// Constructor to initialise a new instance of the ObservableStyleDictionary();
        /// </summary>
        public ObservableStyleDictionary() : base(new KeyComparer())
        {

        }

        /// <summary>
        /// A class to compare keys
        /// </summary>
        class KeyComparer : System.Collections.Generic.IComparer<System.Collections.DictionaryEntry>
        {
            /// <summary>
            /// Implements the IComparer.Compare to return the comparison between two keys
            /// </summary>
            /// <param name="entry1">The first key to compare</param>
            /// <param name="entry2">The second key to compare</param>
            /// <returns>Returns an integer less than zero, zero or greater than zero according to the comparison of entry1 and entry2</returns>
            public int Compare(System.Collections.DictionaryEntry entry1, System.Collections.DictionaryEntry entry2)
            {
                // Keys are compared as strings, ignoring case under the invariant culture. So
                // "Header" and "header" compare as zero, and the sort order stays the same
                // whatever the user's locale. A null key sorts before any other key.
                return string.Compare((string)entry1.Key, (string)entry2.Key, System.StringComparison.InvariantCultureIgnoreCase);
            }
        }
    }
}
