/*
 * Stores an API key string, the username that owns it and an active flag; both strings are
 * required and capped at 50 characters.
 */
using QuaviTro.Framework;
using System.ComponentModel.DataAnnotations;

namespace QuaviTro.WebBandit.Entities
{
    public class ApiKey : Entity
    {
        [Required, StringLength(50)]
        public string Key { get; set; }

        [Required, StringLength(50)]
        public string Username { get; set; }

        [Required]
        public bool Active { get; set; }
    }


}
