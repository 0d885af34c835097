/*
 * Phone number artifact whose only data is the number text given to the base.
 */
using QuaviTro.WebBandit.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuaviTro.WebBandit.Miners.Controls.Phone.Models
{
    public class PhoneArtifact : Artifact
    {
        public PhoneArtifact(string phone)
            : base(phone)
        {
        }
    }
}
