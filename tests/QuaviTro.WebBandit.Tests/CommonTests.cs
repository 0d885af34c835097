/*
 * Checks two keyed round trips that use the shared cypher key. ArgumentBuilder packs a list of
 * command words into one string and unpacks it again. Cypher turns an object into encrypted text
 * through XML and Base64, then reads it back.
 */
using System;
using System.Security.Cryptography;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Common.Arguments;
using QuaviTro.WebBandit.Common.Cryptography;
using QuaviTro.WebBandit.Domain.Context.Cryptographer;
using Xunit;

namespace QuaviTro.WebBandit.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Read once for the whole class, so the encoder and decoder in each test share a key. A
        /// builder made with any other key throws CryptographicException on decode.
        /// </summary>
        private static readonly string Key = SecurityKey.GetCypherKey();

        [Fact]
        public void ArgumentBuilder_DecodesWhatItEncoded_AndOnlyWithTheSameKey()
        {
            var encoded = new ArgumentBuilder(Key).Encode("update-license", "KEY-1", "Jane Buyer");

            Assert.Equal(new[] { "update-license", "KEY-1", "Jane Buyer" }, new ArgumentBuilder(Key).Decode(encoded));
            Assert.Throws<CryptographicException>(() => new ArgumentBuilder("another key").Decode(encoded));
        }

        [Fact]
        public void Cypher_RoundTripsAnObjectThroughXmlAndBase64()
        {
            var cypher = new Cypher(Key);

            var text = cypher.Encrypt(new SerializableTimeSpan(TimeSpan.FromMinutes(90)));

            Assert.Equal(TimeSpan.FromMinutes(90), cypher.Decrypt<SerializableTimeSpan>(text).Value);
            // The plain overload's output is not Base64 inside, so the generic Decrypt refuses it.
            Assert.Throws<FormatException>(() => cypher.Decrypt<SerializableTimeSpan>(cypher.Encrypt("plain text!")));
        }
    }
}
