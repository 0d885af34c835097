using System;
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
            trial.Created = DateTime.Now - ApplicationLicenseManager.TrialLength - TimeSpan.FromMinutes(1);
            Assert.True(trial.IsExpired);
            Assert.False(new WebMinerLicense("KEY", "Buyer") { Created = DateTime.Now.AddYears(-10) }.IsExpired);
        }
    }
}
