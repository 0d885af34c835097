using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaviTro.Framework.Threading;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Miners.Controls.Documents.Models;
using QuaviTro.WebBandit.Miners.Controls.Documents.ViewModels;
using QuaviTro.WebBandit.Models;
using HtmlAgilityPack;

namespace QuaviTro.WebBandit.Miners.Controls.Documents.Views
{
    /// <summary>
    /// Mines the absolute URLs of the documents a page links to; the document gallery takes this
    /// miner by its Id and builds its page from the URLs in the output file.
    /// </summary>
    public partial class DocumentsMiner : PresentationMiner
    {
        public DocumentsMiner()
            : base(
                MinerSettings.Create(new Guid("90e43860-8b58-4804-9c13-cfe434decb6f"), "Document", false,
                    "Mines for Documents", 8, "assets\\images\\miners\\document-miner.png"),
                Locator<DocumentsViewModel>.Value)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each a href, entities decoded, made absolute against the page's url; kept when it is an
        /// http or https URL whose path ends in one of these extensions (any case). For example,
        /// href "files/Report.PDF?v=2" on "http://www.example.com/a/b.html" gives
        /// "http://www.example.com/a/files/Report.PDF?v=2".
        /// </summary>
        public override IEnumerable<IArtifact> Dig(HtmlDocument document, string url)
        {
            var viewModel = Locator<DocumentsViewModel>.Value;
            var pageUri = new Uri(url);
            var nodes = document.DocumentNode.SelectNodes("//a[@href]");
            if (nodes == null) return new IArtifact[0];

            var foundArtifacts = nodes
                .Select(node => HtmlEntity.DeEntitize(node.GetAttributeValue("href", string.Empty)))
                .Select(href =>
                {
                    Uri documentUri;
                    return Uri.TryCreate(pageUri, href, out documentUri) ? documentUri : null;
                })
                .Where(documentUri => documentUri != null && (documentUri.Scheme == Uri.UriSchemeHttp || documentUri.Scheme == Uri.UriSchemeHttps))
                .Where(documentUri => _extensions.Contains(Path.GetExtension(documentUri.AbsolutePath), StringComparer.OrdinalIgnoreCase))
                .Select(documentUri => new DocumentsArtifact(documentUri.AbsoluteUri))
                .ToArray();

            DocumentsArtifact[] artifacts;
            // The lock makes the duplicate check and the add one step across concurrent digs.
            lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
            {
                // Except also drops duplicates within this page.
                artifacts = foundArtifacts.Except(viewModel.MinedArtifacts.Artifacts.Intersect(foundArtifacts)).Cast<DocumentsArtifact>().ToArray();
                viewModel.MinedArtifacts.Artifacts.AddRange(artifacts);
            }

            return artifacts;
        }

        public override Artifact CreateArtifact(string value)
        {
            return new DocumentsArtifact(value);
        }

        /// <summary>
        /// The file extensions taken as documents.
        /// </summary>
        private readonly string[] _extensions = {".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".txt", ".rtf", ".odt"};
    }
}
