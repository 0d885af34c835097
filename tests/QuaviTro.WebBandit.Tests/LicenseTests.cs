/*
 * Checks licence registration end to end. A command is encoded with ArgumentBuilder and the shared
 * key, and the AdminService executable is run under mono. The licence is then reloaded through
 * ApplicationLicenseManager to see what was stored. Validate is also checked for an expired trial
 * and for a bought licence with a blank buyer or key.
 */
using System;
using System.Diagnostics;
using System.IO;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Common.Arguments;
using QuaviTro.WebBandit.Domain.Context.Cryptographer;
using QuaviTro.WebBandit.Domain.Context.License.Validation;
using QuaviTro.WebBandit.Models.Models;
using Xunit;

namespace QuaviTro.WebBandit.Tests
{
    /// <summary>
    /// The licence in Mono's registry (test.sh gives each run an empty one through MONO_REGISTRY_PATH), registered by
    /// the AdminService as the program starts it.
    /// </summary>
    public class LicenseTests
    {
        /// <summary>
        /// Returns the AdminService's exit code. The tests below expect 1 when it registered the
        /// licence and 0 when it refused the command.
        /// </summary>
        private static int RunAdminService(params string[] arguments)
        {
            var program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuaviTro.WebBandit.UI.AdminService.exe");
            // All the arguments travel as one encoded token, so the service can only read them
            // with the same key.
            var encoded = new ArgumentBuilder(SecurityKey.GetCypherKey()).Encode(arguments);
            using (var process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1}", program, encoded)) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Standard output is drained before waiting, so a full output pipe cannot stall
                // the child before it exits.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void TrialIsValidUntilUsed_TheAdminServiceRegistersIt_AndItLoadsBackOnThisMachine()
        {
            var trial = Locator<WebMinerTrialLicense>.Value;
            // Fifteen days old. The first Validate accepts it because no trial has been used yet;
            // the last refuses it once the trial has been registered.
            var expiredTrial = new WebMinerTrialLicense { Created = DateTime.Now.AddDays(-15) };
            var manager = new ApplicationLicenseManager();
            Assert.False(manager.HasTrialBeenPreviouslyUsed);
            Assert.True(manager.Validate(expiredTrial));

            Assert.Equal(1, RunAdminService("update-license", trial.LicenseKey, trial.Buyer));

            manager.LoadLicense();
            Assert.True(manager.License == trial);
            Assert.True(manager.IsLicensed);
            Assert.True(manager.HasTrialBeenPreviouslyUsed);
            Assert.True(manager.Validate(trial));
            Assert.False(manager.Validate(expiredTrial));
        }

        [Fact]
        public void AdminService_WithAnUnknownCommandOrTooFewParameters_RegistersNothing()
        {
            var bought = new WebMinerLicense("5C3E2B1A-0000-4000-8000-000000000001", "Ann Buyer");
            var manager = new ApplicationLicenseManager();
            manager.RegisterLicense(bought);

            // An unknown command and a missing buyer both exit with 0, and the bought licence
            // registered above is still the one loaded back.
            Assert.Equal(0, RunAdminService("remove-license", "KEY", "Bob"));
            Assert.Equal(0, RunAdminService("update-license", "KEY"));

            manager.LoadLicense();
            Assert.True(manager.License == bought);
        }

        [Fact]
        public void Validate_RefusesABoughtLicenceWithABlankBuyerOrKey()
        {
            Assert.False(new ApplicationLicenseManager().Validate(new WebMinerLicense("5C3E2B1A-0000-4000-8000-000000000002", " ")));
            Assert.False(new ApplicationLicenseManager().Validate(new WebMinerLicense(" ", "Ann Buyer")));
        }
    }
}
