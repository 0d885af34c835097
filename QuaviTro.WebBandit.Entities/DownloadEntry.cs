/*
 * Holds one download entry: the required Version and whether it is for the 32-bit build.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaviTro.Framework;

namespace QuaviTro.WebBandit.Entities
{
    public class DownloadEntry : Entity
    {
        [Required]
        public Version Version { get; set; }
        public bool Is32Bit { get;set; }
    }
}
