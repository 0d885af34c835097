// Stand-in for the UfXtract microformats parser, which no registry serves: only the members this tree calls, written from its callers.
using System.Collections.Generic;

namespace UfXtract
{
    /// <summary>
    /// What a parse found: one node for each element of the format, each holding its properties.
    /// </summary>
    public class UfData
    {
        public List<UfDataNode> Nodes { get; } = new List<UfDataNode>();
    }

    /// <summary>
    /// A found element (Name is the format's key, Nodes its properties) or one of its properties
    /// (Name is the class or rel name, Value its plain text or address).
    /// </summary>
    public class UfDataNode
    {
        public UfDataNode(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }

        public List<UfDataNode> Nodes { get; } = new List<UfDataNode>();
    }

    /// <summary>
    /// Says how to find one microformat in a page: by the class names of its root elements, by rel
    /// (or rev) values, or by a class that must hold such a rel in or under it (both given).
    /// </summary>
    public class UfFormatDescriber
    {
        public UfFormatDescriber(string name, string[] classNames, string[] relValues)
        {
            Name = name;
            ClassNames = classNames ?? new string[0];
            RelValues = relValues ?? new string[0];
        }

        /// <summary>Key under which the converters render what was found, e.g. "vcard" or "license".</summary>
        public string Name { get; }

        public string[] ClassNames { get; }

        public string[] RelValues { get; }
    }
}
