// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
using System.Collections.Concurrent;

namespace QuaviTro.Framework.Threading
{
    /// <summary>
    /// One lock object per key, the same object for every call with that key.
    /// </summary>
    public static class SynchronizationLock
    {
        public static object GetLock(string key)
        {
            return Locks.GetOrAdd(key ?? string.Empty, _ => new object());
        }

        private static readonly ConcurrentDictionary<string, object> Locks = new ConcurrentDictionary<string, object>();
    }
}
