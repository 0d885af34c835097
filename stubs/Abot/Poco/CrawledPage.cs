// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
using System;
using HtmlAgilityPack;

namespace Abot.Poco
{
    /// <summary>
    /// A requested page. Content and HtmlDocument are never null; Content.Bytes is null and the
    /// document is loaded from an empty string when the request failed or the content was not downloaded.
    /// </summary>
    public class CrawledPage : PageToCrawl
    {
        public PageContent Content { get; internal set; }
        public HtmlDocument HtmlDocument { get; internal set; }

        /// <summary>Address the response came from after redirects; links are resolved against it.</summary>
        internal Uri ResponseUri { get; set; }
    }
}
