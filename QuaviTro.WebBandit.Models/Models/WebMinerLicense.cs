using System;
using System.Xml.Serialization;
using QuaviTro.WebBandit.Common;

namespace QuaviTro.WebBandit.Models.Models
{
    /// <summary>
    /// A licence: its key and buyer, when it was created and, for a licence with a limited validity, how long it lasts.
    /// Two licences are equal when their keys and buyers are equal.
    /// </summary>
    public class WebMinerLicense
    {
        #region Constructors

        /// <summary>
        /// For XML deserialization; Created is the time of construction until the stored value is read.
        /// </summary>
        public WebMinerLicense()
        {
            Created = DateTime.Now;
        }

        /// <summary>
        /// A licence that never expires.
        /// </summary>
        public WebMinerLicense(string licenseKey, string buyer) : this()
        {
            LicenseKey = licenseKey;
            Buyer = buyer;
        }

        /// <summary>
        /// A licence that expires once the validity has passed since it was created.
        /// </summary>
        public WebMinerLicense(string licenseKey, string buyer, TimeSpan validity) : this(licenseKey, buyer)
        {
            Validity = new SerializableTimeSpan(validity);
        }

        #endregion

        #region Properties

        public string LicenseKey { get; set; }

        public string Buyer { get; set; }

        public DateTime Created { get; set; }

        /// <summary>
        /// Null for a licence that never expires.
        /// </summary>
        public SerializableTimeSpan Validity { get; set; }

        [XmlIgnore]
        public bool IsExpired
        {
            get { return Validity != null && DateTime.Now > Created + Validity.Value; }
        }

        #endregion

        #region Equality

        public override bool Equals(object obj)
        {
            var other = obj as WebMinerLicense;
            return other != null
                   && string.Equals(LicenseKey, other.LicenseKey, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(Buyer, other.Buyer, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(LicenseKey ?? string.Empty) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Buyer ?? string.Empty);
        }

        public static bool operator ==(WebMinerLicense left, WebMinerLicense right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(WebMinerLicense left, WebMinerLicense right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
