/*
 * Fills ArtifactJsonFormat, when the view model is built, with an indented JSON sample of two
 * ImagesArtifact values, the view model that ImagesMiner takes from Locator and adds its mined
 * artifacts to.
 */
using QuaviTro.WebBandit.Miners.Controls.Images.Models;
using QuaviTro.WebBandit.Models;
using Newtonsoft.Json;

namespace QuaviTro.WebBandit.Miners.Controls.Images.ViewModels
{
    public class ImagesViewModel : MinerViewModel
    {
        public ImagesViewModel()
        {
            // Sample export output; these URLs only show the shape.
            ArtifactJsonFormat = JsonConvert.SerializeObject(
                new[]
                {
                    new ImagesArtifact("http://www.example.com/images/logo.png"),
                    new ImagesArtifact("http://www.example.com/photos/harbour.jpg")
                }, Formatting.Indented);
        }
    }
}
