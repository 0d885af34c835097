/*
 * Describes one credits entry; XmlAttribute makes each property an attribute of its element rather
 * than a child element.
 */
using System.Xml.Serialization;

namespace QuaviTro.WebBandit.Domain.Context.Credits
{
    public class Credit
    {
        [XmlAttribute]
        public string ProductName { get; set; }

        [XmlAttribute]
        public string Author { get; set; }

        [XmlAttribute]
        public string ProductUrl { get; set; }
    }
}
