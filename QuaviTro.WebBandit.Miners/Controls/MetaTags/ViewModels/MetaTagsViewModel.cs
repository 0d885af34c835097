/*
 * Backs the meta tag miner with a view model whose ArtifactJsonFormat holds indented sample JSON
 * of three artifacts, showing the serialized shape.
 */
using QuaviTro.WebBandit.Miners.Controls.MetaTags.Models;
using QuaviTro.WebBandit.Models;
using Newtonsoft.Json;

namespace QuaviTro.WebBandit.Miners.Controls.MetaTags.ViewModels
{
    public class MetaTagsViewModel : MinerViewModel
    {
        public MetaTagsViewModel()
        {
            // The samples cover one Title entry and two Name entries, and Type is written as its
            // member name.
            ArtifactJsonFormat = JsonConvert.SerializeObject(
                new[]
                {
                    new MetaTagsArtifact(MetaTagsArtifact.MetaType.Title, "title",
                        "IMDb - Movies, TV and Celebrities", "http://www.imdb.com"),
                    new MetaTagsArtifact(MetaTagsArtifact.MetaType.Name, "description",
                        "Music Videos by Your Favorite Artists for Free from Music.com", "http://www.music.com"),
                    new MetaTagsArtifact(MetaTagsArtifact.MetaType.Name, "author", "Sample Author",
                        "http://www.sample-author.example")
                }, Formatting.Indented);
        }
    }
}
