/*
 * Records an issued activation key: the name and email it was issued to, its Guid value, the
 * ApiKey it belongs to, the transaction that paid for it and an upgrade date range.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaviTro.Framework;

namespace QuaviTro.WebBandit.Entities
{
    public class ActivationKey : Entity
    {
        [Required]
        public DateTime IssueDate { get; set; }

        [StringLength(50), Required]
        public string Name { get; set; }

        [StringLength(50), Required]
        public string Email { get; set; }
        [Required]
        public Guid Key { get; set; }

        [Required]
        public ApiKey ApiKey { get; set; }

        [Required]
        public bool Active { get; set; }

        [StringLength(20), Required]
        public string TransactionId { get; set; }

        /// <summary>
        /// These two dates are not Required and cannot be null, so when never set they hold
        /// DateTime.MinValue.
        /// </summary>
        public DateTime UpgradeFrom { get; set; }
        public DateTime UpgradeTo { get; set; }

        [StringLength(20)]
        public string ReferenceNumber { get; set; }

    }
}
