using System;
using System.Xml.Serialization;
using QuaviTro.WebBandit.Models.Models;

namespace QuaviTro.WebBandit.Domain.Context.License.Validation
{
    /// <summary>
    /// The licence as stored in the registry, tied to the machine by its CPU id and first active MAC
    /// address. Two records are equal when the licence and both machine values are equal.
    /// </summary>
    [XmlInclude(typeof(WebMinerTrialLicense))]
    public class StoredLicense
    {
        #region Properties

        public WebMinerLicense License { get; set; }

        public string CpuId { get; set; }

        public string MacAddress { get; set; }

        #endregion

        #region Equality

        public override bool Equals(object obj)
        {
            var other = obj as StoredLicense;
            return other != null && License == other.License
                   && string.Equals(CpuId, other.CpuId, StringComparison.Ordinal)
                   && string.Equals(MacAddress, other.MacAddress, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return (License == null ? 0 : License.GetHashCode()) ^ (CpuId ?? string.Empty).GetHashCode() ^ (MacAddress ?? string.Empty).GetHashCode();
        }

        public static bool operator ==(StoredLicense left, StoredLicense right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(StoredLicense left, StoredLicense right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
