/*
 * Holds one meta tag or page title found at a URL, keeping its kind, name, content and URL. The
 * constructor passes the base a display string built from those values. Equality and hashing
 * combine the base comparison with Content, Url and Name, so these artifacts can be matched by
 * value in set operations.
 */
using System;
using System.ComponentModel;
using QuaviTro.Framework.Extensions;
using QuaviTro.WebBandit.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuaviTro.WebBandit.Miners.Controls.MetaTags.Models
{
    public class MetaTagsArtifact : Artifact, IEquatable<MetaTagsArtifact>
    {
        public enum MetaType
        {
            [Description("title")]
            Title,
            [Description("name")]
            Name,
            [Description("charset")]
            Charset,
            [Description("http-equiv")]
            HttpEquiv
        }

        /// <summary>
        /// StringEnumConverter writes Type as its member name in JSON, such as "HttpEquiv", rather
        /// than as a number.
        /// </summary>
        [JsonConverter(typeof (StringEnumConverter))]
        public MetaType Type { get; set; }

        public string Content { get; set; }
        public string Url { get; set; }
        public string Name { get; set; }
        
        public bool Equals(MetaTagsArtifact other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return base.Equals(other) && string.Equals(Content, other.Content) && string.Equals(Url, other.Url) && string.Equals(Name, other.Name);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a derived type never equals an instance of
            // this type.
            if (obj.GetType() != GetType()) return false;
            return Equals((MetaTagsArtifact) obj);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiply-by-397 chaining wrap on overflow instead of throwing,
            // and a null string adds zero.
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode*397) ^ (Content != null ? Content.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Url != null ? Url.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Name != null ? Name.GetHashCode() : 0);
                return hashCode;
            }
        }

        public static bool operator ==(MetaTagsArtifact left, MetaTagsArtifact right)
        {
            // The static object.Equals returns true for two nulls and false when only one is null,
            // and otherwise calls the instance Equals.
            return Equals(left, right);
        }

        public static bool operator !=(MetaTagsArtifact left, MetaTagsArtifact right)
        {
            return !Equals(left, right);
        }

        public MetaTagsArtifact(MetaType type, string name, string content, string url) :
            base(string.Format("{0}: {1}={2} {3}", type.GetDescription(), name, content, url))
        {
            Type = type;
            Name = name;
            Content = content;
            Url = url;
        }

        /// <summary>
        /// Rebuilt from the current properties, so after a property is set it can differ from the
        /// string passed to the base constructor.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: {1}={2} {3}", Type.GetDescription(), Name, Content, Url);
        }
    }
}
