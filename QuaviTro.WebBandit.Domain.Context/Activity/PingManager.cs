/*
 * Checks an API key against the activation-key repository and records the ping's license key and
 * IPv4 address through the ping repository only when a matching key comes back. Any exception,
 * including one from a null ping, is written to the event log and the system log and becomes a
 * false result. Callers therefore see true only when the key was found and the ping was stored
 * without throwing.
 */
using System;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Repository;

namespace QuaviTro.WebBandit.Domain.Context.Activity
{
    public class PingManager
    {
        #region Fields

        private readonly PingRepository _pingRepository;
        private readonly ActivationKeysRepository _activationKeyRepository;

        #endregion

        #region Constructors

        public PingManager(PingRepository pingRepository, ActivationKeysRepository activationKeyRepository)
        {
            _pingRepository = pingRepository;
            _activationKeyRepository = activationKeyRepository;
        }

        #endregion

        #region Methods

        public bool RegisterPing(string apiKey, WebMinerPing ping)
        {
            bool exists;
            try
            {
                var key = _activationKeyRepository.GetApiKey(apiKey);
                // A null lookup result means the key is unknown, so the ping is dropped and false
                // is returned.
                if (key != null)
                {
                    _pingRepository.RegisterPing(ping.LicenseKey, ping.IpV4Address);
                    exists = true;
                }
                else
                {
                    exists = false;
                }
            }
            catch (Exception ex)
            {
                exists = false;
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
            return exists;
        }

        #endregion
    }
}
