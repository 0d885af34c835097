/*
 * Flattens an Abot CrawlResult into a settable IModel record. The static Get builds a new
 * instance, taking the root URL, elapsed time and error fields from the result itself. It takes
 * the start date, stop flags and memory figures in megabytes from the result's CrawlContext.
 */
using Abot.Crawler;
using Abot.Poco;
using System;
using QuaviTro.WebBandit.Annotations;
using System.ComponentModel.Design.Serialization;
using HtmlAgilityPack;
using QuaviTro.WebBandit.Core;

namespace QuaviTro.WebBandit.Models.Models
{
    public class CrawlingDetailResult : IModel
    {
        public string Url { get; set; }
        public TimeSpan Elapsed { get; set; }
        public bool ErrorOccurred { get; set; }
        public Exception ErrorException { get; set; }
        public DateTime CrawlStartDate { get; set; }
        public bool IsCrawlStopRequested { get; set; }
        public bool IsCrawlHardStopRequested { get; set; }
        public int MemoryUsageBeforeCrawlInMb { get; set; }
        public int MemoryUsageAfterCrawlInMb { get; set; }

        /// <summary>
        /// Requires crawledResult, its RootUri and its CrawlContext to be non-null; if any of them
        /// is null, a NullReferenceException is thrown partway through and no record is returned.
        /// </summary>
        public static CrawlingDetailResult Get(CrawlResult crawledResult)
        {
            CrawlingDetailResult r = new CrawlingDetailResult();

            // RootUri is a Uri, so ToString turns it into the string Url; every other field keeps
            // its source type.
            r.Url = crawledResult.RootUri.ToString();
            r.Elapsed = crawledResult.Elapsed;
            r.ErrorOccurred = crawledResult.ErrorOccurred;
            r.ErrorException = crawledResult.ErrorException;
            r.CrawlStartDate = crawledResult.CrawlContext.CrawlStartDate;
            r.IsCrawlStopRequested = crawledResult.CrawlContext.IsCrawlStopRequested;
            r.IsCrawlHardStopRequested = crawledResult.CrawlContext.IsCrawlHardStopRequested;
            r.MemoryUsageBeforeCrawlInMb = crawledResult.CrawlContext.MemoryUsageBeforeCrawlInMb;
            r.MemoryUsageAfterCrawlInMb = crawledResult.CrawlContext.MemoryUsageAfterCrawlInMb;

            return r;
        }
    }
}
