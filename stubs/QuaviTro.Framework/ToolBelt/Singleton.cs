// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
using System;

namespace QuaviTro.Framework.ToolBelt.DesignPatterns
{
    /// <summary>
    /// Hands out one instance per type, created on first use in a thread-safe way.
    /// </summary>
    public static class Singleton<T>
    {
        public static TInstance Get<TInstance>() where TInstance : new()
        {
            return Holder<TInstance>.Instance.Value;
        }

        private static class Holder<TInstance> where TInstance : new()
        {
            public static readonly Lazy<TInstance> Instance = new Lazy<TInstance>(() => new TInstance(), true);
        }
    }
}
