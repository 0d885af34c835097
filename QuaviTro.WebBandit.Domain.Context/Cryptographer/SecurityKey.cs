/*
 * Exposes a fixed cipher key string through a static method; every call returns the same CypherKey
 * constant.
 */
using System.Security.Cryptography;

namespace QuaviTro.WebBandit.Domain.Context.Cryptographer
{
    public static class SecurityKey
    {
        #region Fields

        private const string CypherKey = "YOUR_CYPHER_KEY";

        #endregion


        #region Methods

        public static string GetCypherKey()
        {
            return CypherKey;
        }

        #endregion
    }
}
