/*
 * Checks that Version compares numerically part by part, so 1.10 ranks above 1.9. It also checks
 * that == holds between parsed versions but not against an entity with another Id, or against
 * null.
 */
using QuaviTro.WebBandit.Entities;
using Xunit;

namespace QuaviTro.WebBandit.Tests
{
    public class EntitiesTests
    {
        [Fact]
        public void Version_OrdersPartByPart_AndEqualsOnlyTheSameEntity()
        {
            var older = Version.GetFromString("1.9.0.0");
            var newer = Version.GetFromString("1.10.0.0");

            Assert.True(newer > older);
            Assert.True(older < newer);
            Assert.False(older > Version.GetFromString("1.9.0.0"));
            Assert.True(Version.GetFromString("1.1.0.0") > Version.GetFromString("1.0.40000.0"));

            Assert.True(older == Version.GetFromString("1.9"));
            // Same Major and Minor but Id 7: equality looks at more than the version numbers.
            Assert.False(older == new Version { Id = 7, Major = 1, Minor = 9 });
            Assert.False(older == null);
            Assert.Equal("1.2.3", Version.GetFromString("1.2.300.0").ToFriendlyVersionNumber());
        }
    }
}
