// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
namespace Abot.Poco
{
    /// <summary>
    /// Answer of a decision callback; Reason is reported with PageCrawlDisallowed when Allow is false.
    /// </summary>
    public class CrawlDecision
    {
        public bool Allow { get; set; }
        public string Reason { get; set; }
    }
}
