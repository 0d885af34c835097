/*
 * Submits a support ticket by URL-encoding the ticket's name, requester email, subject, type and
 * description into a form body. It posts that body to the ticket-create endpoint under the address
 * from ServiceAddressManager. Only a 201 Created answer counts as success. Every other outcome
 * returns false, and thrown errors are written to the event log and the system log first.
 * TicketMessage only holds that flag.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Connection;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Domain.Context.Version;
using QuaviTro.WebBandit.Models.Models;

namespace QuaviTro.WebBandit.Domain.Context.Feedback
{
    public class FeedbackManager
    {
        public bool SubmitTicket(ZendeskTicketModel ticket)
        {
            var message = new TicketMessage();
            try
            {
                var webTicketUrl = ServiceAddressManager.GetServiceUrl() + "/api/ticket/create";

                var data = new StringBuilder();
                // Each value is URL-encoded so that spaces, ampersands and equals signs in free
                // text cannot break the form fields. A null Type becomes an empty value, because
                // UrlEncode returns null and Format renders null as empty.
                data.AppendFormat("{0}&{1}&{2}&{3}&{4}",
                                  string.Format("Name={0}", WebUtility.UrlEncode(ticket.Name)),
                                  string.Format("RequesterEmail={0}&", WebUtility.UrlEncode(ticket.RequesterEmail)),
                                  string.Format("Subject={0}", WebUtility.UrlEncode(ticket.Subject)),
                                  string.Format("Type={0}", WebUtility.UrlEncode(ticket.Type == null ? null : ticket.Type.ToString())),
                                  string.Format("Description={0}", WebUtility.UrlEncode(ticket.Description))
                    );

                var encoding = new ASCIIEncoding();
                byte[] dataAsBytes = encoding.GetBytes(data.ToString());
                var request = (HttpWebRequest) WebRequest.Create(webTicketUrl);
                
                request.Method = "POST";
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
                    // A 200 OK does not count here. Error statuses throw from GetResponse and land
                    // in the catch.
                    if (response.StatusCode == HttpStatusCode.Created)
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

    public class TicketMessage
    {
        public bool IsSuccess { get; set; }
    }
}
