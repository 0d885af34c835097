/*
 * Sends a license key and IPv4 address as a form-encoded POST to a URL the caller supplies, and
 * reports whether the server answered 200 OK. The body is built as text, encoded as ASCII and
 * written before the response is read. The user agent carries the assembly version from
 * VersionManager.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Domain.Context.Version;

namespace QuaviTro.WebBandit.Domain.Context.Activity
{
    public class ProxyPingManager
    {
        public bool RegisterPingProxy(string licenseKey, string ipV4Address, string apiUrl)
        {
            var message = new PingMessage();
            try
            {
                var data = new StringBuilder();

                // For key K1 and address A, the body becomes "licenseKey=K1&ipv4address=A".
                data.Append(string.Format("licenseKey={0}",
                    licenseKey));

                data.Append("&");
                data.Append(string.Format("ipv4address={0}", ipV4Address));

                var encoding = new ASCIIEncoding();
                byte[] dataAsBytes = encoding.GetBytes(data.ToString());
                var request = (HttpWebRequest) WebRequest.Create(apiUrl);

                request.Method = "POST";
                // ContentLength must equal the number of ASCII bytes written to the request stream
                // below.
                request.ContentLength = dataAsBytes.Length;
                request.ContentType = "application/x-www-form-urlencoded";
                request.AllowAutoRedirect = true;
                request.UserAgent = string.Format("Web Miner v{0}", VersionManager.GetAssemblyVersion());

                Stream stream = request.GetRequestStream();
                stream.Write(dataAsBytes, 0, dataAsBytes.Length);
                stream.Flush();
                stream.Close();

                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    // Any other success code, such as 201, leaves IsSuccess false. Error statuses
                    // make GetResponse throw a WebException, which the catch turns into false.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        message.IsSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                message.IsSuccess = false;
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }

            return message.IsSuccess;
        }
    }
}
