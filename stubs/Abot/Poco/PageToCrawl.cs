// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
using System;

namespace Abot.Poco
{
    /// <summary>
    /// A page scheduled for crawling: its address, the page that linked to it (null for the start
    /// page) and the number of links followed from the start page.
    /// </summary>
    public class PageToCrawl
    {
        public Uri Uri { get; internal set; }
        public Uri ParentUri { get; internal set; }
        public int CrawlDepth { get; internal set; }

        /// <summary>
        /// The page's address, as callers print the page itself.
        /// </summary>
        public override string ToString()
        {
            return Uri.ToString();
        }
    }
}
