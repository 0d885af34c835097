/*
 * Serializes a list of Credit items under a root element named Credits.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuaviTro.WebBandit.Domain.Context.Credits
{
    [XmlRoot("Credits")]
    public class Credits : List<Credit>
    {
    }
}
