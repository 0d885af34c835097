using System.Configuration;

namespace QuaviTro.WebBandit.Domain.Context.Connection
{
    /// <summary>
    /// Reads the base addresses of the web services from the application config ("ServiceUrl" and "UpdatesUrl" in
    /// appSettings); without an entry, the public address is used.
    /// </summary>
    public static class ServiceAddressManager
    {
        public static string GetServiceUrl()
        {
            return ConfigurationManager.AppSettings["ServiceUrl"] ?? "https://service.example";
        }

        public static string GetUpdatesUrl()
        {
            return ConfigurationManager.AppSettings["UpdatesUrl"] ?? "https://updates.example";
        }
    }
}
