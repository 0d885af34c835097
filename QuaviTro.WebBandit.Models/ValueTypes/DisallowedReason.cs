/*
 * Pairs a page to crawl with the reason it is disallowed; both properties stay settable after
 * construction.
 */
namespace QuaviTro.WebBandit.Models.ValueTypes
{
    public class DisallowedReason
    {
        public string Reason { get; set; }

        public string PageToCrawl { get; set; }

        public DisallowedReason(string reason, string pageToCrawl)
        {
            Reason = reason;
            PageToCrawl = pageToCrawl;
        }
    }
}
