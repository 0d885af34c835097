/*
 * Keeps, for one Version, the x86 and x64 download URLs (each up to 256 characters) and a separate
 * int total for each architecture.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaviTro.Framework;

namespace QuaviTro.WebBandit.Entities
{
    public class Downloads : Entity
    {
        [Required]
        public Version Version { get; set; }

        [Required, StringLength(256)]
        public string X86DownloadUrl { get; set; }

        [Required, StringLength(256)]
        public string X64DownloadUrl { get;set; }

        [Required]
        public int X86DownloadTotal { get; set; }

        [Required]
        public int X64DownloadTotal { get; set; }
    }
}
