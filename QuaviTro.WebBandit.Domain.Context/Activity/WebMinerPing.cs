/*
 * Carries the license key and IPv4 address that PingManager passes to the ping repository.
 */
namespace QuaviTro.WebBandit.Domain.Context.Activity
{
    public class WebMinerPing
    {
        public string LicenseKey { get; set; }

        public string IpV4Address { get; set; }
    }
}
