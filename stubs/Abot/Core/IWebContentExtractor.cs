// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
namespace Abot.Core
{
    /// <summary>
    /// Accepted by a PageRequester constructor and not used: the requester reads content itself.
    /// </summary>
    public interface IWebContentExtractor
    {
    }
}
