using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTro.Framework.Threading;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Miners.Controls.Images.Models;
using QuaviTro.WebBandit.Miners.Controls.Images.ViewModels;
using QuaviTro.WebBandit.Models;
using HtmlAgilityPack;

namespace QuaviTro.WebBandit.Miners.Controls.Images.Views
{
    /// <summary>
    /// Mines the absolute URLs of a page's images; the image gallery takes this miner by its Id
    /// and builds its page from the URLs in the output file.
    /// </summary>
    public partial class ImagesMiner : PresentationMiner
    {
        public ImagesMiner()
            : base(
                MinerSettings.Create(new Guid("74778d8c-3654-4688-afae-69be2bbb2968"), "Image", false,
                    "Mines for Images", 7, "assets\\images\\miners\\image-miner.png"),
                Locator<ImagesViewModel>.Value)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each non-blank img src, entities decoded, made absolute against the page's url; only
        /// http and https URLs are kept, so inline data images are left out. For example, src
        /// "../logo.png" on "http://www.example.com/a/b.html" gives
        /// "http://www.example.com/logo.png".
        /// </summary>
        public override IEnumerable<IArtifact> Dig(HtmlDocument document, string url)
        {
            var viewModel = Locator<ImagesViewModel>.Value;
            var pageUri = new Uri(url);
            var nodes = document.DocumentNode.SelectNodes("//img[@src]");
            if (nodes == null) return new IArtifact[0];

            var foundArtifacts = nodes
                .Select(node => HtmlEntity.DeEntitize(node.GetAttributeValue("src", string.Empty)))
                .Where(src => !string.IsNullOrWhiteSpace(src))
                .Select(src =>
                {
                    Uri imageUri;
                    return Uri.TryCreate(pageUri, src, out imageUri) ? imageUri : null;
                })
                .Where(imageUri => imageUri != null && (imageUri.Scheme == Uri.UriSchemeHttp || imageUri.Scheme == Uri.UriSchemeHttps))
                .Select(imageUri => new ImagesArtifact(imageUri.AbsoluteUri))
                .ToArray();

            ImagesArtifact[] artifacts;
            // The lock makes the duplicate check and the add one step across concurrent digs.
            lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
            {
                // Except also drops duplicates within this page.
                artifacts = foundArtifacts.Except(viewModel.MinedArtifacts.Artifacts.Intersect(foundArtifacts)).Cast<ImagesArtifact>().ToArray();
                viewModel.MinedArtifacts.Artifacts.AddRange(artifacts);
            }

            return artifacts;
        }

        public override Artifact CreateArtifact(string value)
        {
            return new ImagesArtifact(value);
        }
    }
}
