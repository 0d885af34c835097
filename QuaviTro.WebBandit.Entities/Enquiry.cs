/*
 * Stores an enquiry's name (up to 255 characters), email (up to 100) and an active flag, all
 * marked required.
 */
using System.ComponentModel.DataAnnotations;
using QuaviTro.Framework;

namespace QuaviTro.WebBandit.Entities
{
    public class Enquiry : Entity
    {
        [Required, StringLength(255)]
        public string Name { get; set; }

        [StringLength(100), Required]
        public string Email { get; set; }

        [Required]
        public bool Active { get; set; }
    }
}
