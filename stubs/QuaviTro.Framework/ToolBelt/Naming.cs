// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace QuaviTro.Framework.ToolBelt
{
    /// <summary>
    /// Builds the text keys that name a method or a class, such as the keys of SynchronizationLock.
    /// </summary>
    public static class Naming
    {
        /// <summary>
        /// The key of the calling method: its type's full name and its own name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMethodKey()
        {
            var method = new StackFrame(1).GetMethod();
            return string.Format("{0}.{1}", method.DeclaringType == null ? string.Empty : method.DeclaringType.FullName, method.Name);
        }

        /// <summary>
        /// The key of the given name; without a name, the key of the calling method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMethodKey(this string name)
        {
            if (name != null) return name;
            var method = new StackFrame(1).GetMethod();
            return string.Format("{0}.{1}", method.DeclaringType == null ? string.Empty : method.DeclaringType.FullName, method.Name);
        }

        /// <summary>
        /// The key of a name within the class T.
        /// </summary>
        public static string GetClassKey<T>(string name)
        {
            return string.Format("{0}.{1}", typeof(T).FullName, name);
        }
    }
}
