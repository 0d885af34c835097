// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
namespace Abot.Poco
{
    /// <summary>
    /// Downloaded content of a page.
    /// </summary>
    public class PageContent
    {
        public byte[] Bytes { get; internal set; }
    }
}
