/*
 * Builds an email through chained calls that each record a setting in one private configuration
 * object and return the same builder. Send and SendAsync first validate that configuration: a body
 * and at least one To recipient are required. They then call GetSmtpServer and GetMailMessage,
 * which each create a new object from the stored settings. Recipients, attachments, alternate
 * views, headers and certificates build up across calls, while each single-value setting keeps
 * whatever the last call stored. The builder keeps its state after sending, so it can send again,
 * and every message built from it shares the same attachment and view objects.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Security.Cryptography.X509Certificates;
using System.Text;

#endregion

namespace QuaviTro.Mail
{
    public sealed class FluentMail
    {
        #region Mail configuration

        /// <summary>
        /// Holds every builder setting. The collection properties are exposed as IEnumerable with
        /// private setters, but the builder casts them back to List to add and clear, so the
        /// constructor must create List instances for the casts to succeed.
        /// </summary>
        private class MailConfiguration
        {
            public MailConfiguration()
            {
                // Collections start empty rather than null, so GetMailMessage and GetSmtpServer
                // can enumerate them without a null check.
                To = new List<IMailBox>();
                Cc = new List<IMailBox>();
                Bcc = new List<IMailBox>();
                Attachments = new List<Attachment>();
                Headers = new NameValueCollection();
                AlternateViews = new List<AlternateView>();
                // Priority starts as Normal and the builder only ever stores a value, so
                // GetMailMessage assigns a priority even when Priority was never called.
                Priority = MailPriority.Normal;
                DefaultCredentials = false;
                SecurityCertificates = new List<X509Certificate>();
            }

            /// <summary>
            /// Template and Text share one role: when both are set, GetMailMessage renders the
            /// template and ignores Text.
            /// </summary>
            public IMessageTemplate Template { get; set; }
            public string Text { get; set; }

            public IMailBox From { get; set; }

            public IEnumerable<IMailBox> To { get; private set; }

            public IEnumerable<IMailBox> Cc { get; private set; }

            public IEnumerable<IMailBox> Bcc { get; private set; }

            public string Subject { get; set; }

            public string SmtpServer { get; set; }

            public ICredentialsByHost Credentials { get; set; }


            /// <summary>
            /// For the nullable settings here and below, null means the matching SmtpClient or
            /// MailMessage property is left at its own default.
            /// </summary>
            public SmtpDeliveryMethod? DeliveryMethod { get; set; }

            public int? Port { get; set; }

            public bool Ssl { get; set; }

            /// <summary>
            /// Copied to SmtpClient.UseDefaultCredentials on every built client, whether or not it
            /// was ever changed.
            /// </summary>
            public bool DefaultCredentials;

            public MailPriority? Priority { get; set; }

            public IEnumerable<Attachment> Attachments { get; private set; }

            public DeliveryNotificationOptions? DeliveryNotificationOptions { get; set; }

            public Encoding SubjectEncoding { get; set; }

            public NameValueCollection Headers { get; private set; }

            public IEnumerable<AlternateView> AlternateViews { get; private set; }

            public Encoding BodyEncoding { get; set; }

            /// <summary>
            /// Set by AsHtml and AsText, which the Html and Text overloads also call, so the last
            /// body call decides whether the body is treated as HTML.
            /// </summary>
            public bool BodyHtml { get; set; }

            public IEnumerable<X509Certificate> SecurityCertificates { get; private set; }


            public string PickupDirectoryLocation { get; set; }

            public string SmtpTargetName { get; set; }

            public int? Timeout { get; set; }
            /// <summary>
            /// When true and From is set, GetMailMessage adds a Disposition-Notification-To header
            /// carrying the sender address.
            /// </summary>
            public bool ReadReceipt { get; set; }

            /// <summary>
            /// Validate the fluent mail configuration to ensure a valid message can be sent
            /// </summary>
            /// <param name="messages">Out param representing any validation errors </param>
            /// <returns>True or false dependent upon validation </returns>
            public bool Validate(out IEnumerable<string> messages)
            {
                // Every failed check is collected rather than stopping at the first, so one
                // exception reports all problems.
                List<string> validationMessages = new List<string>();

                // Only null on both counts as missing; an empty string from Text("") passes.
                if (Template == null && Text == null)
                {
                    //Email must have a message to send
                    validationMessages.Add("Either the HTML message or Text message must be set");
                }

                // To is created in the constructor and its setter is private, so in practice only
                // the empty case fails; Cc or Bcc recipients alone do not satisfy this check.
                if (To == null || To.ToList().Count == 0)
                {
                    //Email must have a recipient
                    validationMessages.Add("There must be a recipient. [To] must be set ");
                }
                messages = validationMessages;
                // Valid only when no message was added.
                return validationMessages.Count == 0;
            }
        }

        /// <summary>
        /// One configuration per builder, mutated by every fluent call; the reference is never
        /// replaced, only its contents.
        /// </summary>
        private readonly MailConfiguration _configuration;

        #endregion

        public FluentMail()
        {
            _configuration = new MailConfiguration();
        }

        #region Message

        /// <summary>
        /// Both template overloads store into the same Template slot and differ only in the
        /// BodyHtml flag they leave behind.
        /// </summary>
        public FluentMail Html(IMessageTemplate template)
        {
            _configuration.Template = template;
            AsHtml();
            return this;
        }

        /// <summary>
        /// Writes the Text slot; a template set earlier is not cleared and still takes precedence
        /// when the message is built.
        /// </summary>
        public FluentMail Html(string html)
        {
            _configuration.Text = html;
            AsHtml();
            return this;
        }

        public FluentMail Text(IMessageTemplate template)
        {
            _configuration.Template = template;
            AsText();
            return this;
        }

        public FluentMail Text(string text)
        {
            _configuration.Text = text;
            AsText();
            return this;
        }

        #endregion

        #region Credentials

        /// <summary>
        /// Only the Address of the MailAddress becomes the user name; its display name is dropped.
        /// </summary>
        public FluentMail Credentials(MailAddress userName, string password)
        {
            _configuration.Credentials = new NetworkCredential(userName.Address, password);
            return this;
        }

        public FluentMail Credentials(MailAddress userName, string password, string domain)
        {
            _configuration.Credentials = new NetworkCredential(userName.Address, password, domain);
            return this;
        }

        public FluentMail Credentials(string userName, string password)
        {
            _configuration.Credentials = new NetworkCredential(userName, password);
            return this;
        }

        public FluentMail Credentials(string userName, string password, string domain)
        {
            _configuration.Credentials = new NetworkCredential(userName, password, domain);
            return this;
        }

        /// <summary>
        /// Accepts null, which makes GetSmtpServer leave the client's credentials untouched.
        /// </summary>
        public FluentMail Credentials(ICredentialsByHost credentials)
        {
            _configuration.Credentials = credentials;
            return this;
        }

        #endregion

        #region Recipients

        public FluentMail From(IMailBox from)
        {
            // From is not checked by Validate; without it, or without its Address, the built
            // message leaves From unset.
            _configuration.From = @from;
            return this;
        }

        /// <summary>
        /// Duplicates are not filtered, so adding the same mailbox twice yields two To entries; a
        /// null mailbox is accepted here but fails in GetMailMessage when its Address is read.
        /// </summary>
        public FluentMail To(IMailBox to)
        {
            ((List<IMailBox>)_configuration.To).Add(to);
            return this;
        }

        /// <summary>
        /// Calling To() with no arguments adds nothing; passing a null array makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public FluentMail To(params IMailBox[] to)
        {
            ((List<IMailBox>)_configuration.To).AddRange(to);
            return this;
        }

        public FluentMail To(IEnumerable<IMailBox> to)
        {
            ((List<IMailBox>)_configuration.To).AddRange(to);
            return this;
        }

        public FluentMail Cc(IMailBox cc)
        {
            ((List<IMailBox>)_configuration.Cc).Add(cc);
            return this;
        }

        public FluentMail Cc(params IMailBox[] cc)
        {
            ((List<IMailBox>)_configuration.Cc).AddRange(cc);
            return this;
        }

        public FluentMail Cc(IEnumerable<IMailBox> cc)
        {
            ((List<IMailBox>)_configuration.Cc).AddRange(cc);
            return this;
        }

        public FluentMail Bcc(IMailBox bcc)
        {
            ((List<IMailBox>)_configuration.Bcc).Add(bcc);
            return this;
        }

        public FluentMail Bcc(params IMailBox[] bcc)
        {
            ((List<IMailBox>)_configuration.Bcc).AddRange(bcc);
            return this;
        }

        public FluentMail Bcc(IEnumerable<IMailBox> bcc)
        {
            ((List<IMailBox>)_configuration.Bcc).AddRange(bcc);
            return this;
        }

        /// <summary>
        /// After clearing, Validate fails until a new To recipient is added.
        /// </summary>
        public FluentMail ClearToRecipients()
        {
            ((List<IMailBox>)_configuration.To).Clear();
            return this;
        }

        public FluentMail ClearCcRecipients()
        {
            ((List<IMailBox>)_configuration.Cc).Clear();
            return this;
        }

        public FluentMail ClearBccRecipients()
        {
            ((List<IMailBox>)_configuration.Bcc).Clear();
            return this;
        }

        #endregion

        #region Settings

        public FluentMail Subject(string subject)
        {
            _configuration.Subject = subject;
            return this;
        }

        public FluentMail SmtpServer(string server)
        {
            _configuration.SmtpServer = server;
            return this;
        }

        /// <summary>
        /// Sets UseDefaultCredentials on the client; explicit credentials are assigned later in
        /// GetSmtpServer and replace them.
        /// </summary>
        public FluentMail WithDefaultCredentials()
        {
            _configuration.DefaultCredentials = true;
            return this;
        }

        public FluentMail WithoutDefaultCredentials()
        {
            _configuration.DefaultCredentials = false;
            return this;
        }

        /// <summary>
        /// Has an effect only when From is also set.
        /// </summary>
        public FluentMail ReadReceipt()
        {
            _configuration.ReadReceipt = true;
            return this;
        }

        public FluentMail NoReadReceipt()
        {
            _configuration.ReadReceipt = false;
            return this;
        }

        #endregion

        #region SMTP settings

        /// <summary>
        /// EnableSsl is always assigned, so WithoutSsl also turns SSL off explicitly rather than
        /// leaving a default.
        /// </summary>
        public FluentMail WithSsl()
        {
            _configuration.Ssl = true;
            return this;
        }

        public FluentMail WithoutSsl()
        {
            _configuration.Ssl = false;
            return this;
        }

        public FluentMail DeliveryMethod(SmtpDeliveryMethod deliveryMethod)
        {
            _configuration.DeliveryMethod = deliveryMethod;
            return this;
        }

        /// <summary>
        /// Not range-checked here; any value SmtpClient rejects surfaces only when GetSmtpServer
        /// assigns it.
        /// </summary>
        public FluentMail Port(int port)
        {
            _configuration.Port = port;
            return this;
        }

        public FluentMail Priority(MailPriority priority)
        {
            _configuration.Priority = priority;
            return this;
        }

        #endregion

        #region Attachments

        /// <summary>
        /// Attachments are passed by reference to every built message. Send takes them off the
        /// message before disposing it, so a second send from the same builder can use them.
        /// </summary>
        public FluentMail WithAttachment(Attachment attachment)
        {
            ((List<Attachment>)_configuration.Attachments).Add(attachment);
            // Stores the caller's Attachment object itself, not a copy.
            return this;
        }

        public FluentMail WithAttachment(IEnumerable<Attachment> attachments)
        {
            foreach (Attachment attachment in attachments)
            {
                ((List<Attachment>)_configuration.Attachments).Add(attachment);
            }
            return this;
        }

        #endregion

        #region Encoding

        /// <summary>
        /// Copied to every message without a null check, so a null encoding is passed on as it is.
        /// </summary>
        public FluentMail SubjectEncoding(Encoding encoding)
        {
            _configuration.SubjectEncoding = encoding;
            return this;
        }

        public FluentMail DeliveryNotificationOptions(DeliveryNotificationOptions options)
        {
            _configuration.DeliveryNotificationOptions = options;
            return this;
        }

        #endregion

        #region Headers

        public FluentMail WithHeader(string name, string value)
        {
            // NameValueCollection.Add appends: WithHeader("X-A","1") then WithHeader("X-A","2")
            // keeps one key whose value reads back as "1,2" when GetMailMessage copies it.
            _configuration.Headers.Add(name, value);
            return this;
        }

        public FluentMail WithHeader(KeyValuePair<string,string> header)
        {
            return WithHeader(header.Key, header.Value);
        }

        public FluentMail WithHeader(NameValueCollection headers)
        {
            // Merges the given collection by the same append rule, so existing names gain values
            // rather than being replaced.
            _configuration.Headers.Add(headers);
            return this;
        }

        #endregion

        #region Alternate Views

        public FluentMail WithAlternateView(IMessageTemplate content)
        {
            // Defaults the content type to text/plain.
            return WithAlternateView(content, new ContentType("text/plain"));
        }

        public FluentMail WithAlternateView(IMessageTemplate content, ContentType contentType)
        {
            // The template is rendered with ToString at this call, not at send time, so later
            // changes to the template object do not reach this view.
            AlternateView alternateView = AlternateView.CreateAlternateViewFromString(content.ToString(), contentType);
            ((List<AlternateView>)_configuration.AlternateViews).Add(alternateView);
            return this;
        }

        public FluentMail WithAlternateView(IEnumerable<IMessageTemplate> views)
        {
            foreach (IMessageTemplate content in views)
            {
                WithAlternateView(content);
            }
            return this;
        }

        /// <summary>
        /// Every view created in this loop shares the same ContentType instance.
        /// </summary>
        public FluentMail WithAlternateView(IEnumerable<IMessageTemplate> views, ContentType contentType)
        {
            foreach (IMessageTemplate content in views)
            {
                WithAlternateView(content,contentType);
            }
            return this;
        }

        public FluentMail WithAlternateView(string content)
        {
            return WithAlternateView(content, new ContentType("text/plain"));
        }

        public FluentMail WithAlternateView(string content, ContentType contentType)
        {
            AlternateView alternateView = AlternateView.CreateAlternateViewFromString(content, contentType);
            ((List<AlternateView>)_configuration.AlternateViews).Add(alternateView);
            return this;
        }

        public FluentMail WithAlternateView(IEnumerable<string> views)
        {
            foreach (string content in views)
            {
                WithAlternateView(content);
            }
            return this;
        }

        public FluentMail WithAlternateView(IEnumerable<string> views, ContentType contentType)
        {
            foreach (string content in views)
            {
                WithAlternateView(content,contentType);
            }
            return this;
        }


        /// <summary>
        /// Adds the caller's view object directly, keeping whatever content type it already has.
        /// </summary>
        public FluentMail WithAlternateView(AlternateView view)
        {
            ((List<AlternateView>)_configuration.AlternateViews).Add(view);
            return this;
        }

        public FluentMail WithAlternateView(IEnumerable<AlternateView> views)
        {
            foreach (AlternateView alternateView in views)
            {
                WithAlternateView(alternateView);
            }
            return this;
        }

        #endregion

        #region Body

        public FluentMail BodyEncoding(Encoding encoding)
        {
            _configuration.BodyEncoding = encoding;
            return this;
        }

        /// <summary>
        /// AsHtml and AsText only flip the flag, so either can be called after Html or Text to
        /// override their choice.
        /// </summary>
        public FluentMail AsHtml()
        {
            _configuration.BodyHtml = true;
            return this;
        }

        public FluentMail AsText()
        {
            _configuration.BodyHtml = false;
            return this;
        }

        #endregion

        #region SSL Security

        /// <summary>
        /// Certificates are added to the ClientCertificates of each client GetSmtpServer builds.
        /// </summary>
        public FluentMail WithCertificate(X509Certificate certificate)
        {
            ((List<X509Certificate>)_configuration.SecurityCertificates).Add(certificate);
            return this;
        }

        public FluentMail WithCertificates(IEnumerable<X509Certificate> certificates)
        {
            foreach (X509Certificate certificate in certificates)
            {
                ((List<X509Certificate>)_configuration.SecurityCertificates).Add(certificate);
            }
            return this;
        }

        #endregion

        #region Delivery

        /// <summary>
        /// A null, empty or whitespace-only path is ignored in GetSmtpServer.
        /// </summary>
        public FluentMail PickupDirectoryLocation(string location)
        {
            _configuration.PickupDirectoryLocation = location;
            return this;
        }

        public FluentMail SmtpTargetName(string name)
        {
            _configuration.SmtpTargetName = name;
            return this;
        }

        /// <summary>
        /// The value is in milliseconds and is passed straight to SmtpClient.Timeout.
        /// </summary>
        public FluentMail Timeout(int milliseconds)
        {
            _configuration.Timeout = milliseconds;
            return this;
        }

        #endregion

        #region Mail sending

        /// <summary>
        /// All validation messages are joined with a pipe into one exception text, for example
        /// "Either the HTML message or Text message must be set|There must be a recipient. [To]
        /// must be set ".
        /// </summary>
        private void ValidateConfiguration()
        {
            IEnumerable<string> messages;
            if(_configuration.Validate(out messages) == false)
            {
                throw new InvalidEmailMessageConfigurationException(string.Join("|",messages.ToList()));
            }
        }

        /// <summary>
        /// Validation runs before the client or message is built, so nothing is created for an
        /// invalid configuration. The client and the message are disposed after the synchronous
        /// send; the attachments and views stay with this builder, so it can send them again.
        /// </summary>
        public void Send()
        {
            ValidateConfiguration();
            // The usings close in reverse order, so the message is disposed before the client.
            using (SmtpClient client = GetSmtpServer())
            using (MailMessage message = GetMailMessage())
            {
                client.Send(message);
                message.Attachments.Clear();
                message.AlternateViews.Clear();
            }
        }

        /// <summary>
        /// Sends with no completion handler and no user token.
        /// </summary>
        public SmtpClient SendAsync()
        {
            return SendAsync(null);
        }

        public SmtpClient SendAsync(SendCompletedEventHandler completedAction)
        {
            return SendAsync(completedAction, null);
        }

        /// <summary>
        /// Neither the client nor the message is disposed here; the returned client is left for the
        /// caller to handle once the send completes.
        /// </summary>
        public SmtpClient SendAsync(SendCompletedEventHandler completedAction, object userToken)
        {
            ValidateConfiguration();

            SmtpClient client = GetSmtpServer();
            MailMessage message = GetMailMessage();
            // The handler is attached before sending so completion cannot be missed; adding a null
            // handler attaches nothing.
            client.SendCompleted += completedAction;
            client.SendAsync(message, userToken);
            return client;
        }

        #endregion

        #region Internals

        /// <summary>
        /// Builds a new MailMessage on each call, but fills it with the builder's own attachment
        /// and view objects.
        /// </summary>
        public MailMessage GetMailMessage()
        {
            MailMessage letter = new MailMessage
                {
                    Subject = _configuration.Subject,
                    SubjectEncoding = _configuration.SubjectEncoding,
                    Body = _configuration.Template != null ? _configuration.Template.ToString() : _configuration.Text,
                    IsBodyHtml = _configuration.BodyHtml
                };

            // A sender with a null Address is skipped silently; a null display name becomes empty
            // and a null encoding falls back to Encoding.Default.
            if (_configuration.From != null && _configuration.From.Address != null)
            {
                letter.From = new MailAddress(_configuration.From.Address, ((_configuration.From.DisplayName ?? string.Empty)), _configuration.From.DisplayNameEncoding ?? Encoding.Default);
            }

            if (_configuration.Priority.HasValue)
            {
                letter.Priority = _configuration.Priority.Value;
            }

            if (_configuration.DeliveryNotificationOptions.HasValue)
            {
                letter.DeliveryNotificationOptions = _configuration.DeliveryNotificationOptions.Value;
            }

            if(_configuration.BodyEncoding != null)
            {
                letter.BodyEncoding = _configuration.BodyEncoding;
            }

            foreach (IMailBox to in _configuration.To)
            {
                // Unlike From, recipients pass their display name and encoding as they are;
                // MailAddress throws on a null, empty or badly formed address.
                letter.To.Add(new MailAddress(to.Address, to.DisplayName, to.DisplayNameEncoding));
            }

            foreach (IMailBox cc in _configuration.Cc)
            {
                letter.CC.Add(new MailAddress(cc.Address, cc.DisplayName, cc.DisplayNameEncoding));
            }

            foreach (IMailBox bcc in _configuration.Bcc)
            {
                letter.Bcc.Add(new MailAddress(bcc.Address, bcc.DisplayName, bcc.DisplayNameEncoding));
            }

            // The collections are never null by construction; the same Attachment objects are
            // added to the message.
            if (_configuration.Attachments != null && _configuration.Attachments.ToList().Count > 0)
            {
                foreach (Attachment attachment in _configuration.Attachments)
                {
                    letter.Attachments.Add(attachment);
                }
            }
            if(_configuration.AlternateViews != null && _configuration.AlternateViews.ToList().Count > 0)
            {
                foreach(AlternateView alternateView in _configuration.AlternateViews)
                {
                    letter.AlternateViews.Add(alternateView);
                }
            }

            if(_configuration.Headers != null && _configuration.Headers.Count > 0)
            {
                // Enumerating a NameValueCollection yields its keys, and the indexer returns each
                // key's values comma-joined.
                foreach(string key in _configuration.Headers)
                {
                    letter.Headers.Add(key, _configuration.Headers[key]);
                }
            }

            if (_configuration.ReadReceipt == true && _configuration.From != null)
            {
                letter.Headers.Add("Disposition-Notification-To", _configuration.From.Address);
            }

            return letter;
        }

        /// <summary>
        /// Creates a new SmtpClient on every call. Values that were never set are left at the
        /// client's own defaults, except UseDefaultCredentials and EnableSsl, which are always
        /// assigned.
        /// </summary>
        public SmtpClient GetSmtpServer()
        {
            // With no server set, the parameterless SmtpClient is used and takes its host from its
            // own defaults; on the other branch the inner check repeats the outer one, so Host is
            // always the configured server.
            SmtpClient client = string.IsNullOrEmpty(_configuration.SmtpServer) ? new SmtpClient() : new SmtpClient
            {
                Host =
                #region SmtpServer
                    !string.IsNullOrEmpty(_configuration.SmtpServer) ? _configuration.SmtpServer : string.Empty,
                #endregion
            };

            if (_configuration.DeliveryMethod.HasValue)
            {
                client.DeliveryMethod = _configuration.DeliveryMethod.Value;
            }
            // Always assigned, so WithoutDefaultCredentials explicitly turns the setting off.
            client.UseDefaultCredentials = _configuration.DefaultCredentials;

            foreach (X509Certificate certificate in _configuration.SecurityCertificates)
            {
                client.ClientCertificates.Add(certificate);
            }

            // The trimmed check skips whitespace-only values: "  " trims to "" and the client's
            // pickup directory is left unchanged.
            if (!string.IsNullOrEmpty(_configuration.PickupDirectoryLocation) && !string.IsNullOrEmpty(_configuration.PickupDirectoryLocation.Trim()))
            {
                client.PickupDirectoryLocation = _configuration.PickupDirectoryLocation;
            }

            if (_configuration.Timeout.HasValue)
            {
                client.Timeout = _configuration.Timeout.Value;
            }

            if (!string.IsNullOrEmpty(_configuration.SmtpTargetName) && !string.IsNullOrEmpty(_configuration.SmtpTargetName.Trim()))
            {
                client.TargetName = _configuration.SmtpTargetName;
            }
            // Always assigned, like UseDefaultCredentials.
            client.EnableSsl = _configuration.Ssl;

            if (_configuration.Port.HasValue)
            {
                client.Port = _configuration.Port.Value;
            }
            // Assigned last, so explicit credentials win; without them the client keeps the
            // default credentials when WithDefaultCredentials was used.
            if (_configuration.Credentials != null)
            {
                client.Credentials = _configuration.Credentials;
            }

            // The caller receives and owns the new client.
            return client;
        }
        #endregion

    }
}
