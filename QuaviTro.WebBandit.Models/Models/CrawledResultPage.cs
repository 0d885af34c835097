/*
 * A plain record of one crawled page: Url, ParentUrl, an integer Depth and a long Size, all
 * settable, with no validation or logic, exposed as an IModel.
 */
using QuaviTro.WebBandit.Core;
using Abot.Crawler;
using Abot.Poco;
using Abot.Util;
using Abot.Core;
using Newtonsoft.Json;
using QuaviTro.WebBandit.Annotations;
using System.ComponentModel.Design.Serialization;
using HtmlAgilityPack;

namespace QuaviTro.WebBandit.Models.Models
{
    public class CrawledResultPage : IModel
    {
        public string Url { get; set; }
        public string ParentUrl { get; set; }
        public int Depth { get; set; }
        public long Size { get; set; }
    }
}
