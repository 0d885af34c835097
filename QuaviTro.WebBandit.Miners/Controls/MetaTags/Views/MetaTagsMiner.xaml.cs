/*
 * Mines a page's meta tags and title. Meta elements are read in three passes, one each for the
 * name, charset and http-equiv attributes. The first title element is added when no meta tag is
 * named "title". Results already in the view model's mined artifacts are dropped under a lock, and
 * the new ones are appended and returned. CreateArtifact rebuilds a Name entry from a
 * pipe-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTro.Framework.Threading;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.Framework.Utility.Collections;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Miners.Controls.MetaTags.Models;
using QuaviTro.WebBandit.Miners.Controls.MetaTags.ViewModels;
using QuaviTro.WebBandit.Models;
using HtmlAgilityPack;

namespace QuaviTro.WebBandit.Miners.Controls.MetaTags.Views
{
    public partial class MetaTagsMiner : PresentationMiner
    {
        public MetaTagsMiner()
            : base(
                MinerSettings.Create(new Guid("b1bca4d9-f32d-4169-bafe-973e207f6eca"), "Meta Tag", false,
                    "Mines for SEO Meta Tags", 5, "assets\\images\\miners\\metatag-miner.png"),
                Locator<MetaTagsViewModel>.Value)
        {
            InitializeComponent();
        }

        public override IEnumerable<IArtifact> Dig(HtmlDocument document, string url)
        {
            // Stays empty when the page has neither meta tags nor a title: MinerManager takes the
            // result with ToArray, which a null would make throw for every such page.
            List<MetaTagsArtifact> artifacts = new List<MetaTagsArtifact>();
            // Stays null until a meta element or a title is found, which lets the lock block skip
            // the set operations.
            List<MetaTagsArtifact> foundArtifacts = null;
            var viewModel = Locator<MetaTagsViewModel>.Value;
            // HtmlAgilityPack's SelectNodes returns null rather than an empty collection when
            // nothing matches.
            var nodes = document.DocumentNode.SelectNodes("//meta");
            if (nodes != null)
            {
                // Each pass runs on its own, so a meta element that carries both name and
                // http-equiv yields two artifacts. A missing content attribute gives null Content.
                foundArtifacts =
                    (from node in nodes
                        where node != null && node.Attributes.AttributesWithName("name").Any()
                        select new MetaTagsArtifact(MetaTagsArtifact.MetaType.Name,
                            node.GetAttributeValue("name", null), node.GetAttributeValue("content", null), url)).ToList();

                foundArtifacts.AddRange((from node in nodes
                    where node != null && node.Attributes.AttributesWithName("charset").Any()
                    select new MetaTagsArtifact(MetaTagsArtifact.MetaType.Charset, "charset",
                        node.GetAttributeValue("charset", null), url)).ToList());
                
                foundArtifacts.AddRange((from node in nodes
                    where node != null && node.Attributes.AttributesWithName("http-equiv").Any()
                    select new MetaTagsArtifact(MetaTagsArtifact.MetaType.HttpEquiv,
                        node.GetAttributeValue("http-equiv", null), node.GetAttributeValue("content", null), url)).ToList
                    ());
            }

            // The title element is used only when no meta tag has a name equal to "title",
            // ignoring case. For example, <meta name="Title" content="X"> suppresses the title
            // element.
            if (nodes == null || nodes.All(e => string.Compare(e.GetAttributeValue("name", null), "title", StringComparison.OrdinalIgnoreCase) != 0))
            {
                var titleNodes = document.DocumentNode.SelectNodes("//title");
                var titleNode = titleNodes != null ? titleNodes.FirstOrDefault() : null;
                if (titleNode != null)
                {
                    if (foundArtifacts == null)
                        foundArtifacts = new List<MetaTagsArtifact>();
                    
                    foundArtifacts.Add(new MetaTagsArtifact(MetaTagsArtifact.MetaType.Title, "title", titleNode.InnerText, url));
                }
            }

            lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
            {
                if (foundArtifacts != null)
                {
                    // Except on the intersection keeps only artifacts not yet mined, compared by
                    // MetaTagsArtifact equality, and drops duplicates within this page.
                    artifacts = foundArtifacts.Except(viewModel.MinedArtifacts.Artifacts.Intersect(foundArtifacts)).Cast<MetaTagsArtifact>().ToList();
                    viewModel.MinedArtifacts.Artifacts.AddRange(artifacts);
                }
            }

            return artifacts;
        }

        /// <summary>
        /// Expects "name|content|url" and always creates a Name-type artifact. Fewer than three
        /// parts throws.
        /// </summary>
        public override Artifact CreateArtifact(string value)
        {
            var tokens = value.Split('|');
            return new MetaTagsArtifact(MetaTagsArtifact.MetaType.Name, tokens[0], tokens[1], tokens[2]);
        }
    }
}
