/*
 * Page requester that attaches a proxy to each HTTP request the crawler builds. The proxy is
 * chosen from a static counter and index shared by all instances and threads. The index advances
 * to the next server every PageCycleInterval requests and wraps back to the first. With cycling
 * off or only one server, it stays on the first server. Only the ProxyModel constructor sets proxy
 * settings, so the other two constructors leave the request proxy null.
 */
using System;
using System.Net;
using System.Threading;
using Abot.Core;
using Abot.Poco;
using QuaviTro.WebBandit.Models.Models;

namespace QuaviTro.WebBandit.Domain.Context.Miner
{
    public class CustomPageRequester : PageRequester
    {
        private readonly ProxyModel _proxySettings;
        /// <summary>
        /// Static, so every requester instance reads and moves the same index.
        /// </summary>
        private static int _currentProxyIndex = 0;
        private static long _proxyUsageCounter = 0;


        public CustomPageRequester(CrawlConfiguration config) : base(config)
        {
        }

        public CustomPageRequester(CrawlConfiguration config, IWebContentExtractor contentExtractor) : base(config, contentExtractor)
        {
        }

        public CustomPageRequester(CrawlConfiguration config, ProxyModel proxySettings) : base(config)
        {
            _proxySettings = proxySettings;
        }

        private IWebProxy Proxy
        {
            get
            {
                // Counted on every request, even when no proxy is in use, so the rotation phase
                // depends on all prior requests. Crawl threads count atomically, so each count is
                // seen by exactly one request.
                var proxyUsageCounter = Interlocked.Increment(ref _proxyUsageCounter);

                if (_proxySettings != null && _proxySettings.UseProxyServer)
                {

                    if (_proxySettings.CycleProxyServers && _proxySettings.ProxyServers.Count > 1 && _proxySettings.PageCycleInterval > 0)
                    {
                        if (proxyUsageCounter % _proxySettings.PageCycleInterval == 0)
                        {
                            // Example: three servers with an interval of 5. Requests 5, 10 and 15
                            // move the index from 0 to 1, then 2, then back to 0.
                            _currentProxyIndex = _proxySettings.ProxyServers.Count > (_currentProxyIndex + 1) ? _currentProxyIndex + 1 : 0;
                        }

                    }
                    else
                    {
                        _currentProxyIndex = 0;
                    }


                    // Covers an empty server list while UseProxyServer is on, or a list that
                    // shrank below the saved index. In those cases the system default proxy is
                    // used.
                    if (_proxySettings.ProxyServers.Count <= _currentProxyIndex)
                    {
                        return WebRequest.DefaultWebProxy;
                    }
                    else
                    {
                        return GetWebProxy(_proxySettings.ProxyServers[_currentProxyIndex]);
                    }

                }
                else
                    return null;
            }
        }

        protected override HttpWebRequest BuildRequestObject(Uri uri)
        {
            var req = base.BuildRequestObject(uri);

            // Null when no settings were given or UseProxyServer is off.
            req.Proxy = Proxy;

            return req;
        }

        private IWebProxy GetWebProxy(ProxyServer proxy)
        {
            var webProxy = new WebProxy(proxy.Address, proxy.Port);

            if (proxy.IsAuthenticationRequired)
            {
                // Credentials are added only when the server is flagged as requiring
                // authentication.
                webProxy.Credentials = new NetworkCredential(proxy.Username, proxy.Password, proxy.Domain);
            }

            return webProxy;

        }

    }
}
