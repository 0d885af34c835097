/*
 * Lets XmlSerializer round-trip a TimeSpan as its ToString text, writing 1 hour 30 minutes as
 * "01:30:00" and reading it back with TimeSpan.Parse.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace QuaviTro.WebBandit.Common
{
    public class SerializableTimeSpan : IXmlSerializable
    {
        public TimeSpan Value { get; private set; }
        /// <summary>
        /// XmlSerializer needs this parameterless constructor before it calls ReadXml.
        /// </summary>
        public SerializableTimeSpan()
        {
        }
        public SerializableTimeSpan(TimeSpan timeSpan)
        {
            Value = timeSpan;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Text that TimeSpan.Parse rejects throws FormatException.
            Value = TimeSpan.Parse(reader.ReadElementContentAsString());
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteValue(Value.ToString());
        }
    }
}
