// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
namespace QuaviTro.Framework.Utility.Collections
{
    // The miners import this namespace and call nothing from it; it holds no members.
    internal static class CollectionsNamespace
    {
    }
}
