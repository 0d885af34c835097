/*
 * Stores a payment record as flat fields. Only Business and TransactionId are required; every
 * other field is optional, so a partly filled record still passes validation. Money amounts and
 * Quantity are nullable, so a missing value stays null instead of reading as zero.
 */
using System.ComponentModel.DataAnnotations;
using QuaviTro.Framework;

namespace QuaviTro.WebBandit.Entities
{
    public class Transaction : Entity
    {
        
        public decimal? Gross { get; set; }
        /// <summary>
        /// At most three characters, so a code such as USD fits but a longer currency name does
        /// not.
        /// </summary>
        [StringLength(3)]
        public string CurrencyCode { get; set; }
        [StringLength(75), Required]
        public string Business { get; set; }
        [StringLength(30)]
        public string PaymentStatus { get; set; }
        /// <summary>
        /// Same 20-character limit as ActivationKey.TransactionId, so a value that fits here also
        /// fits there.
        /// </summary>
        [StringLength(20), Required]
        public string TransactionId { get; set; }
        [StringLength(20)]
        public string ParentTransactionId { get; set; }
        [StringLength(50)]
        public string ProtectionEligibility { get; set; }
        [StringLength(30)]
        public string AddressStatus { get; set; }
        [StringLength(50)]
        public string AddressConfirmed { get; set; }
        [StringLength(50)]
        public string PayerId { get; set; }
        public decimal? Tax { get; set; }
        /// <summary>
        /// Kept as text of up to 50 characters rather than a DateTime, so the date is held as
        /// received and is not parsed here.
        /// </summary>
        [StringLength(50)]
        public string PaymentDate { get; set; }
        [StringLength(50)]
        public string Charset { get; set; }
        [StringLength(50)]
        public string FirstName { get; set; }
        [StringLength(50)]
        public string LastName { get; set; }
        [StringLength(150)]
        public string AddressName { get; set; }
        [StringLength(150)]
        public string AddressStreet { get; set; }
        [StringLength(150)]
        public string AddressCity { get; set; }
        [StringLength(150)]
        public string AddressCounty { get; set; }
        [StringLength(150)]
        public string AddressCountry { get; set; }
        [StringLength(25)]
        public string AddressPostcode { get; set; }
        public decimal? Fee { get; set; }
        [StringLength(10)]
        public string NotifyVersion { get; set; }
        [StringLength(30)]
        public string ReasonCode { get; set; }
        [StringLength(30)]
        public string PayerStatus { get; set; }
        /// <summary>
        /// Nullable like the amounts: null means no quantity was supplied, which is distinct from
        /// 0.
        /// </summary>
        public int? Quantity { get; set; }
        [StringLength(75)]
        public string PayerEmail { get; set; }
        [StringLength(30)]
        public string PaymentType { get; set; }
        [StringLength(75)]
        public string ReceiverEmail { get; set; }
        /// <summary>
        /// Separate from Fee; both are optional and neither is computed from Gross here.
        /// </summary>
        public decimal? PaymentFee { get; set; }
        [StringLength(50)]
        public string ReceivedId { get; set; }
        [StringLength(30)]
        public string TransactionType { get; set; }
        [StringLength(100)]
        public string ItemName { get; set; }
        [StringLength(10)]
        public string ItemNumber { get; set; }
        [StringLength(10)]
        public string ResidenceCountry { get; set; }
        public decimal? HandlingAmount { get; set; }
        [StringLength(150)]
        public string TransactionSubject { get; set; }
        public decimal? PaymentGross { get; set; }
        public decimal? Shipping { get; set; }
        [StringLength(50)]
        public string IpnTrackId { get; set; }
        [StringLength(150)]
        public string VerifySign { get; set; }
        /// <summary>
        /// Unlike every other string in this class, Custom has no StringLength, so validation puts
        /// no limit on its length.
        /// </summary>
        public string Custom { get; set; }
    }
}
