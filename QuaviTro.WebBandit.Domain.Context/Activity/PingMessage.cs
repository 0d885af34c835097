/*
 * Holds the success flag that ProxyPingManager sets and then returns.
 */
namespace QuaviTro.WebBandit.Domain.Context.Activity
{
    public class PingMessage
    {
        public bool IsSuccess { get; set; }
    }
}
