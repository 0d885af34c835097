// Stand-in for the UfXtract microformats parser, which no registry serves: only the members this tree calls, written from its callers.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace UfXtract
{
    /// <summary>
    /// Finds the elements of one format in a page and collects their properties into Data.
    /// </summary>
    public class UfParse
    {
        private static readonly char[] Separators = { ' ', '\t', '\r', '\n', '\f' };

        public UfData Data { get; private set; } = new UfData();

        /// <summary>
        /// Parses the html and keeps, in Data, one node for each element the describer names.
        /// </summary>
        public void Load(string html, UfFormatDescriber describer)
        {
            Data = new UfData();
            var document = new HtmlDocument();
            document.LoadHtml(html ?? string.Empty);

            foreach (var element in document.DocumentNode.Descendants().Where(e => e.NodeType == HtmlNodeType.Element))
            {
                if (describer.ClassNames.Length > 0)
                {
                    if (Tokens(element, "class", false).Intersect(describer.ClassNames).Any()
                        && (describer.RelValues.Length == 0 || element.DescendantsAndSelf().Any(e => Rels(e).Intersect(describer.RelValues, StringComparer.OrdinalIgnoreCase).Any())))
                    {
                        Data.Nodes.Add(ClassNode(element, describer));
                    }
                }
                else if (Rels(element).Intersect(describer.RelValues, StringComparer.OrdinalIgnoreCase).Any())
                {
                    Data.Nodes.Add(RelNode(element, describer));
                }
            }
        }

        /// <summary>
        /// A class-rooted element: every class and rel name under it becomes a property. A root with
        /// none under it (a lone tel, for example) is itself the property.
        /// </summary>
        private static UfDataNode ClassNode(HtmlNode element, UfFormatDescriber describer)
        {
            var node = new UfDataNode(describer.Name, string.Empty);

            foreach (var child in element.Descendants().Where(e => e.NodeType == HtmlNodeType.Element))
            {
                foreach (var name in Tokens(child, "class", false))
                {
                    node.Nodes.Add(new UfDataNode(name, Value(child, name)));
                }

                foreach (var rel in Rels(child))
                {
                    node.Nodes.Add(new UfDataNode(rel, Attribute(child, "href")));
                }
            }

            if (node.Nodes.Count == 0)
            {
                node.Nodes.Add(new UfDataNode(describer.ClassNames[0], Value(element, describer.ClassNames[0])));
            }

            return node;
        }

        /// <summary>A rel-rooted element: its text and link, and its rel when the format has several.</summary>
        private static UfDataNode RelNode(HtmlNode element, UfFormatDescriber describer)
        {
            var node = new UfDataNode(describer.Name, string.Empty);
            var rel = describer.RelValues.Length > 1 ? string.Join(" ", Rels(element)) : string.Empty;
            var properties = new[] { ("text", Text(element)), ("link", Attribute(element, "href")), ("rel", rel) };
            node.Nodes.AddRange(properties.Where(p => p.Item2.Length > 0).Select(p => new UfDataNode(p.Item1, p.Item2)));
            return node;
        }

        /// <summary>Plainest value of a property: abbr title, img src, a link's href for url or when it has no text, else text.</summary>
        private static string Value(HtmlNode element, string name)
        {
            var text = Text(element);
            var title = Attribute(element, "title");

            if (element.Name == "abbr" && title.Length > 0)
            {
                return title;
            }

            if (element.Name == "img")
            {
                return Attribute(element, "src");
            }

            return (element.Name == "a" || element.Name == "area") && (name == "url" || text.Length == 0) ? Attribute(element, "href") : text;
        }

        private static string Text(HtmlNode element) =>
            Regex.Replace(HtmlEntity.DeEntitize(element.InnerText), @"\s+", " ").Trim();

        private static string Attribute(HtmlNode element, string name) =>
            HtmlEntity.DeEntitize(element.GetAttributeValue(name, string.Empty)).Trim();

        private static string[] Rels(HtmlNode element) =>
            Tokens(element, "rel", true).Concat(Tokens(element, "rev", true)).ToArray();

        private static string[] Tokens(HtmlNode element, string attribute, bool lowerCase)
        {
            var value = Attribute(element, attribute);
            return (lowerCase ? value.ToLowerInvariant() : value).Split(Separators, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
