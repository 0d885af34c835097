/*
 * Links a release Version to the URL of its release notes text document, held in up to 255
 * characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaviTro.Framework;

namespace QuaviTro.WebBandit.Entities
{
    public class ReleaseNotes : Entity
    {
        
        [Required]
        public Version Version { get; set; }

        [Required,StringLength(255)]
        public string TextDocumentUrl { get; set; }
    }
}
