/*
 * Sets the keywords miner view model's ArtifactJsonFormat to an indented JSON array of three
 * KeywordsArtifact objects, the same serializer PostToUrl uses for what it posts.
 */
using QuaviTro.WebBandit.Miners.Controls.Keywords.Models;
using QuaviTro.WebBandit.Models;
using Newtonsoft.Json;

namespace QuaviTro.WebBandit.Miners.Controls.Keywords.ViewModels
{
    /// <summary>
    /// All other state and behaviour comes from MinerViewModel; only this sample text is set here.
    /// </summary>
    public class KeywordsViewModel : MinerViewModel
    {
        public KeywordsViewModel()
        {
            // Sample export output; these keywords only show the shape.
            ArtifactJsonFormat = JsonConvert.SerializeObject(
                new[]
                {
                    new KeywordsArtifact("http://www.example.com", "mining", 12),
                    new KeywordsArtifact("http://www.example.com", "crawler", 4),
                    new KeywordsArtifact("http://www.example.org", "keywords", 7)
                }, Formatting.Indented);
        }
    }
}
