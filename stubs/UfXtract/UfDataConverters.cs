// Stand-in for the UfXtract microformats parser, which no registry serves: only the members this tree calls, written from its callers.
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace UfXtract
{
    /// <summary>
    /// Renders found data as one JSON object: {"microformats": {"key": [{"property": "value", ...}, ...]}}.
    /// A property found more than once in a node becomes an array.
    /// </summary>
    public class UfDataToJson
    {
        public string Convert(UfData data, UfFormatDescriber describer)
        {
            var items = data.Nodes.Select(node => "{" + string.Join(", ", node.Nodes.GroupBy(p => p.Name).Select(group =>
                Quote(group.Key) + ": " + (group.Count() == 1 ? Quote(group.First().Value) : "[" + string.Join(", ", group.Select(p => Quote(p.Value))) + "]"))) + "}");

            return "{" + Quote("microformats") + ": {" + Quote(describer.Name) + ": [" + string.Join(", ", items) + "]}}";
        }

        private static string Quote(string value)
        {
            var builder = new StringBuilder("\"");

            foreach (var c in value)
            {
                builder.Append(c == '"' || c == '\\' || c == '/' ? "\\" + c : c < ' ' ? "\\u" + ((int)c).ToString("x4") : c.ToString());
            }

            return builder.Append('"').ToString();
        }
    }

    /// <summary>
    /// Writes found data as &lt;microformats&gt;&lt;key&gt;&lt;property&gt;value&lt;/property&gt;...&lt;/key&gt;...&lt;/microformats&gt;.
    /// </summary>
    public class UfDataToXml
    {
        public void Convert(UfData data, TextWriter writer)
        {
            using (var xml = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
            {
                xml.WriteStartElement("microformats");

                foreach (var node in data.Nodes)
                {
                    xml.WriteStartElement(XmlConvert.EncodeLocalName(node.Name));

                    foreach (var property in node.Nodes)
                    {
                        xml.WriteElementString(XmlConvert.EncodeLocalName(property.Name), property.Value);
                    }

                    xml.WriteEndElement();
                }

                xml.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Renders found data as plain microformat markup: a div with the root class and a span for each
    /// property, or a link with its rel for rel formats.
    /// </summary>
    public class UfDataToMachineHtml
    {
        public string Convert(UfData data, UfFormatDescriber describer)
        {
            var builder = new StringBuilder();

            foreach (var node in data.Nodes)
            {
                if (describer.ClassNames.Length > 0)
                {
                    builder.Append("<div class=\"").Append(Encode(describer.ClassNames[0])).Append("\">");

                    foreach (var property in node.Nodes)
                    {
                        builder.Append("<span class=\"").Append(Encode(property.Name)).Append("\">").Append(Encode(property.Value)).Append("</span>");
                    }

                    builder.Append("</div>");
                }
                else
                {
                    var rel = node.Nodes.FirstOrDefault(p => p.Name == "rel")?.Value ?? describer.RelValues[0];
                    var link = node.Nodes.FirstOrDefault(p => p.Name == "link")?.Value ?? string.Empty;
                    var text = node.Nodes.FirstOrDefault(p => p.Name == "text")?.Value ?? link;
                    builder.Append("<a rel=\"").Append(Encode(rel)).Append("\" href=\"").Append(Encode(link)).Append("\">").Append(Encode(text)).Append("</a>");
                }
            }

            return builder.ToString();
        }

        private static string Encode(string value) => WebUtility.HtmlEncode(value);
    }

    /// <summary>
    /// Renders found data as plain text on one line: key (property: value, ...); key (...).
    /// </summary>
    public class UfDataToString
    {
        public string Convert(UfData data)
        {
            return string.Join("; ", data.Nodes.Select(node =>
                node.Name + " (" + string.Join(", ", node.Nodes.Select(p => p.Name + ": " + p.Value)) + ")"));
        }
    }
}
