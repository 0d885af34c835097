/*
 * Checks the licence and proxy models. Licence equality compares key and buyer, and a trial
 * expires once ApplicationLicenseManager.TrialLength has passed. A bought licence created ten
 * years ago is still not expired. ProxyModel.Update copies the settings and replaces the server
 * list.
 */
using System;
using System.Linq;
using QuaviTro.WebBandit.Domain.Context.License.Validation;
using QuaviTro.WebBandit.Models.Models;
using Xunit;

namespace QuaviTro.WebBandit.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void WebMinerLicense_EqualsByKeyAndBuyer_AndExpiresOnlyWithAValidity()
        {
            var trial = new WebMinerTrialLicense();

            Assert.True(new WebMinerLicense(trial.LicenseKey, trial.Buyer) == trial);
            Assert.True(new WebMinerLicense(trial.LicenseKey, "someone else") != trial);

            Assert.False(trial.IsExpired);
            // One minute past the trial length, so the check lands just on the expired side of the
            // limit.
            trial.Created = DateTime.Now - ApplicationLicenseManager.TrialLength - TimeSpan.FromMinutes(1);
            Assert.True(trial.IsExpired);
            Assert.False(new WebMinerLicense("KEY", "Buyer") { Created = DateTime.Now.AddYears(-10) }.IsExpired);
        }

        [Fact]
        public void ProxyModel_Update_TakesTheReplacementsServersOnly()
        {
            var proxy = new ProxyModel();
            proxy.ProxyServers.Add(new ProxyServer { Address = "10.0.0.1", Port = 3128 });
            var loaded = new ProxyModel { UseProxyServer = true };
            loaded.ProxyServers.Add(new ProxyServer { Address = "127.0.0.1", Port = 8080 });

            // Called twice to show that the server list is replaced. Appending would leave the old
            // server or a duplicate of the new one.
            proxy.Update(loaded);
            proxy.Update(loaded);

            Assert.True(proxy.UseProxyServer);
            Assert.Equal(new[] { "127.0.0.1" }, proxy.ProxyServers.Select(server => server.Address));
        }
    }
}
