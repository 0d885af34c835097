using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

namespace QuaviTro.Mail
{
    /// <summary>
    /// Represents a sending or receiving email address
    /// </summary>
    public class MailBox : IMailBox
    {
        /// <summary>
        /// Represents the name associated with the address
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Encoding scheme to use for the display name
        /// </summary>
        public Encoding DisplayNameEncoding { get; set; }
        /// <summary>
        /// Email address
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// The pattern is anchored, so the whole string must be an address. Validate matches it
        /// without regard to case.
        /// </summary>
        const string EmailRegex =
            @"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$";
        
        /// <summary>
        /// DisplayNameEncoding defaults to UTF-8, unlike the Encoding.Default fallback used for
        /// From in FluentMail.
        /// </summary>
        public MailBox(string address)
        {
            Address = address;
            DisplayNameEncoding = Encoding.UTF8;
        }

        public MailBox(string address, string displayName) : this(address)
        {
            DisplayName = displayName;
        }

        public MailBox(string address, string displayName, Encoding displayNameEncoding) : this(address,displayName)
        {
            DisplayNameEncoding = displayNameEncoding;
        }

        /// <summary>
        /// Builds a new Regex on every call. A null input makes IsMatch throw
        /// ArgumentNullException.
        /// </summary>
        public static bool Validate(string email)
        {
            Regex r = new Regex(EmailRegex, RegexOptions.IgnoreCase);
            return r.IsMatch(email);
        }
    }
}
