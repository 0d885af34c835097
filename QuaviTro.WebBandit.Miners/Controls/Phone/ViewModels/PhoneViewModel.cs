/*
 * Phone miner view model whose ArtifactJsonFormat is indented JSON of three sample numbers,
 * showing the expected shape.
 */
using QuaviTro.WebBandit.Miners.Controls.Phone.Models;
using QuaviTro.WebBandit.Models;
using Newtonsoft.Json;

namespace QuaviTro.WebBandit.Miners.Controls.Phone.ViewModels
{
    public class PhoneViewModel : MinerViewModel
    {
        public PhoneViewModel()
        {
            ArtifactJsonFormat = JsonConvert.SerializeObject(new[] {new PhoneArtifact("02079460123"), new PhoneArtifact("0014587562134"), new PhoneArtifact("+334578624563")}, Formatting.Indented);
        }
    }
}
