/*
 * Reads the "WebMiner" connection string from the application configuration; if that entry is
 * absent, the indexer returns null and the property access throws.
 */
using System.Configuration;

namespace QuaviTro.WebBandit.Domain.Context.Connection
{
    public class ConnectionStringManager
    {
        public string GetWebMinerConnectionString()
        {
            return ConfigurationManager.ConnectionStrings["WebMiner"].ConnectionString;
        }
    }
}
