/*
 * Mines a fetched page for repeated words. It takes the body's markup, or the whole document's
 * markup when there is no body, strips the tags, splits the text on whitespace, trims punctuation
 * from the ends of each word and counts each distinct word. Only words not already in the view
 * model's mined artifacts are returned, and they are appended there inside a lock. CreateArtifact
 * rebuilds a keyword from a pipe-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTro.Framework.Threading;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.Framework.Utility.Collections;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Core;
using QuaviTro.WebBandit.Miners.Controls.Keywords.Models;
using QuaviTro.WebBandit.Miners.Controls.Keywords.ViewModels;
using QuaviTro.WebBandit.Models;
using HtmlAgilityPack;

namespace QuaviTro.WebBandit.Miners.Controls.Keywords.Views
{
    public partial class KeywordsMiner : PresentationMiner
    {
        public KeywordsMiner()
            : base(
                MinerSettings.Create(new Guid("c0733f11-1ce2-4918-bf08-25cfc9f38c19"), "Keyword", false,
                    "Mines for SEO Keywords", 4, "assets\\images\\miners\\keyword-miner.png"),
                Locator<KeywordsViewModel>.Value)
        {
            InitializeComponent();
        }

        public override IEnumerable<IArtifact> Dig(HtmlDocument document, string url)
        {
            var viewModel = Locator<KeywordsViewModel>.Value;

            var text = document.DocumentNode.SelectSingleNode("//body") != null
                ? document.DocumentNode.SelectSingleNode("//body").InnerHtml
                : document.DocumentNode.InnerHtml;
            // Newlines, carriage returns and tabs become spaces so that one split on space covers
            // them all, and RemoveEmptyEntries drops the gaps left by runs of spaces. Grouping
            // later is case-sensitive, so "Seo" and "seo" become separate artifacts.
            var words =
                HtmlRemoval.StripTagsCharArray(text)
                    .Replace('\n', ' ')
                    .Replace('\r', ' ')
                    .Replace('\t', ' ')
                    .Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);

            // Punctuation is trimmed first, then words shorter than 3 characters are dropped, and
            // each artifact keeps its group's occurrence count.
            var foundKeywords =
                words.Select(word => word.Trim().Trim(_punctuations))
                    .Where(w => w.Length >= 3)
                    .GroupBy(w => w)
                    .Select(g => new KeywordsArtifact(url, g.Key, g.Count())).ToArray();

            KeywordsArtifact[] artifacts;
            lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
            {
                // Removing the intersection with already mined artifacts keeps only new words, and
                // Except also yields each distinct item once. The check and the append happen
                // inside the same lock block, so they are not split apart.
                artifacts = foundKeywords.Except(viewModel.MinedArtifacts.Artifacts.Intersect(foundKeywords)).Cast<KeywordsArtifact>().ToArray();
                viewModel.MinedArtifacts.Artifacts.AddRange(artifacts);
            }

            return artifacts;
        }

        public override Artifact CreateArtifact(string value)
        {
            var tokens = value.Split('|');
            return new KeywordsArtifact(tokens[0], tokens[1], int.Parse(tokens[2]));
        }

        /// <summary>
        /// Stripped from both ends of each word before grouping, never from the middle.
        /// </summary>
        private readonly char[] _punctuations = {'(', ')', ':', ';', ',', '.', '?', '\'', '-', '!', '[', ']', '{', '}', '/'};
    }
}
