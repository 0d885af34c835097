// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace QuaviTro.Framework.ToolBelt.Serialization
{
    /// <summary>
    /// XML serialization of objects to and from text, through XmlSerializer.
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// Serializes the object under its run-time type, as UTF-8 XML.
        /// </summary>
        public static string Serialize<T>(T data)
        {
            var type = data == null ? typeof(T) : data.GetType();
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(type).Serialize(new StreamWriter(stream, new UTF8Encoding(false)), data);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T Deserialize<T>(string text)
        {
            return (T) Deserialize(typeof(T), text, Encoding.UTF8);
        }

        public static object Deserialize(Type type, string text, Encoding encoding)
        {
            using (var stream = new MemoryStream(encoding.GetBytes(text)))
            {
                return new XmlSerializer(type).Deserialize(stream);
            }
        }
    }
}
