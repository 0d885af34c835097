/*
 * Fills ArtifactJsonFormat, when the view model is built, with an indented JSON sample of two
 * DocumentsArtifact values, the view model that DocumentsMiner takes from Locator and adds its
 * mined artifacts to.
 */
using QuaviTro.WebBandit.Miners.Controls.Documents.Models;
using QuaviTro.WebBandit.Models;
using Newtonsoft.Json;

namespace QuaviTro.WebBandit.Miners.Controls.Documents.ViewModels
{
    public class DocumentsViewModel : MinerViewModel
    {
        public DocumentsViewModel()
        {
            // Sample export output; these URLs only show the shape.
            ArtifactJsonFormat = JsonConvert.SerializeObject(
                new[]
                {
                    new DocumentsArtifact("http://www.example.com/reports/annual-report.pdf"),
                    new DocumentsArtifact("http://www.example.com/forms/application.docx")
                }, Formatting.Indented);
        }
    }
}
