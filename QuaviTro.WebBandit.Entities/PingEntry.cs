using System.ComponentModel.DataAnnotations;
using QuaviTro.Framework;

namespace QuaviTro.WebBandit.Entities
{
    /// <summary>
    /// One usage ping from an address, optionally tied to a licence.
    /// </summary>
    public class PingEntry : Entity
    {
        
        [Required, StringLength(15)]
        public string IpV4Address { get; set; }

        /// <summary>
        /// Not Required, so a ping may carry no licence.
        /// </summary>
        public ActivationKey LicenseKey { get; set; }
    }
}
