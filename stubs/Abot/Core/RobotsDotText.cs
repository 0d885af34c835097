// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Abot.Core
{
    /// <summary>
    /// The rules of one domain's robots.txt that apply to the crawler: the Disallow paths and the
    /// largest Crawl-delay of the groups for "*" or for the user agent. Paths are plain prefixes.
    /// </summary>
    internal class RobotsDotText
    {
        private readonly List<string> _disallowedPaths = new List<string>();

        /// <summary>
        /// Reads the rules from the file's text; null or empty text bars nothing.
        /// </summary>
        internal RobotsDotText(string text, string userAgent)
        {
            bool groupApplies = false, readingAgents = false;
            double seconds;
            foreach (string rawLine in (text ?? string.Empty).Split('\n'))
            {
                string line = rawLine.Split('#')[0];
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                string field = line.Substring(0, colon).Trim().ToLowerInvariant();
                string value = line.Substring(colon + 1).Trim();
                if (field == "user-agent")
                {
                    // Consecutive User-agent lines open one group.
                    groupApplies = (readingAgents && groupApplies) || value == "*"
                        || (value.Length > 0 && !string.IsNullOrEmpty(userAgent) && userAgent.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0);
                    readingAgents = true;
                    continue;
                }
                readingAgents = false;
                if (!groupApplies)
                {
                    continue;
                }
                if (field == "disallow" && value.Length > 0)
                {
                    _disallowedPaths.Add(value);
                }
                else if (field == "crawl-delay" && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    CrawlDelayInSeconds = Math.Max(CrawlDelayInSeconds, seconds);
                }
            }
        }

        internal double CrawlDelayInSeconds { get; private set; }

        internal bool IsDisallowed(Uri uri)
        {
            return _disallowedPaths.Exists(path => uri.PathAndQuery.StartsWith(path, StringComparison.Ordinal));
        }
    }
}
