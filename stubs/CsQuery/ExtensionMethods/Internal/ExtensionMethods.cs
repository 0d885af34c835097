// Stand-in for the CsQuery library, which no registry serves: only the member this tree calls, written from its callers.
using System.Collections.Generic;

namespace CsQuery.ExtensionMethods.Internal
{
    /// <summary>
    /// Collection helpers.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Adds each item of the sequence to the collection, in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
        }
    }
}
