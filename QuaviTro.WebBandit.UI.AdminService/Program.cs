/*
 * Registers a license from the command line. Main prints a company and product banner, logs the
 * raw arguments, then decodes the first argument with an ArgumentBuilder keyed by
 * SecurityKey.GetCypherKey(). The first decoded element is the command name and the rest are its
 * parameters. Only "update-license" is handled: it passes the parameters to UpdateLicense, which
 * builds a license through GetLicense and hands it to ApplicationLicenseManager.RegisterLicense.
 * The static constructor resolves the shared logger and license manager from Locator before Main
 * runs.
 */
using System;
using System.Reflection;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Common.Arguments;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Cryptographer;
using QuaviTro.WebBandit.Domain.Context.License.Validation;
using QuaviTro.WebBandit.Models.Models;

namespace QuaviTro.WebBandit.UI.AdminService
{
    class Program
    {
        static readonly DataRegistrar Logger;
        static ApplicationLicenseManager _applicationManager;

        /// <summary>
        /// Runs before Main, so Logger is already set when Main's catch block uses it.
        /// </summary>
        static Program()
        {
            Logger = Locator<DataRegistrar>.Value;
            _applicationManager = Locator<ApplicationLicenseManager>.Value;
        }

        static int Main(string[] args)
        {
            bool success = false;
            ShowCompanyAndProductInformation();
            try
            {
                string message = "Starting license registration";
                Logger.SystemLog(message);
                // For example, args {"a","b"} logs "Parameters - a|b", and no arguments logs
                // "Parameters - ".
                message = string.Format("Parameters - {0}", args.Length > 0 ? string.Join("|", args) : string.Empty);
                Logger.SystemLog(message);

                if (args.Length > 0)
                {
                    var argumentBuilder = new ArgumentBuilder(SecurityKey.GetCypherKey());
                    // Only args[0] is decoded; any further raw arguments are logged but otherwise
                    // ignored.
                    string[] decodedArguments = argumentBuilder.Decode(args[0]);
                    string type = decodedArguments[0];
                    string[] param = null;
                    // When the decoded array holds only the command, param stays null and
                    // UpdateLicense returns false.
                    if (decodedArguments.Length > 1)
                    {
                        // Decoded {"update-license","K","B"} yields param {"K","B"}, dropping the
                        // command name.
                        param = new string[decodedArguments.Length - 1];
                        Array.ConstrainedCopy(decodedArguments, 1, param, 0, param.Length);
                    }
                    // The match is case-insensitive, and unknown commands fall through, leaving
                    // success false.
                    switch (type.ToLower())
                    {
                        case "update-license":
                            Logger.SystemLog("Ready to update license");
                            success = UpdateLicense(param);
                            Logger.SystemLog("License update complete");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from decoding, is logged, and Main still returns 0
                // instead of terminating abnormally.
                Logger.SystemLog(ex.ToString());
            }
            Logger.SystemLog("Ready to update license");
            // The process exit code is 1 when registration succeeded and 0 otherwise.
            return success ? 1 : 0;
        }

        static void ShowCompanyAndProductInformation()
        {
            Console.WriteLine(Info.CompanyInfo, DateTime.Now.Year);
            Console.WriteLine(Info.ProductInfo, Assembly.GetExecutingAssembly().GetName().Version);
        }

        static WebMinerLicense GetLicense(string key, string buyer)
        {
            WebMinerLicense license = new WebMinerLicense(key, buyer);
            var trialPeriod = _applicationManager.GetTrialPeriod();
            // A license equal to the located trial license is replaced by the current trial
            // period's license if one exists, otherwise by that trial license.
            if (license == Locator<WebMinerTrialLicense>.Value)
                license = trialPeriod != null ? trialPeriod.License : Locator<WebMinerTrialLicense>.Value;

            return license;
        }

        static bool UpdateLicense(string[] parameters)
        {
            bool success = false;
            Logger.SystemLog("Updating license");
            // Fewer than two parameters skips registration, and any parameters after the buyer are
            // ignored.
            if (parameters != null && parameters.Length >= 2)
            {
                string key = parameters[0];
                string buyer = parameters[1];
                var license = GetLicense(key, buyer);
                // Only RegisterLicense is guarded here; an exception from GetLicense reaches
                // Main's catch instead.
                try
                {
                    _applicationManager.RegisterLicense(license);
                    Logger.SystemLog("License registration complete");
                    success = true;
                }
                catch (Exception ex)
                {
                    Logger.SystemLog(ex.ToString());
                }
            }
            return success;
        }
    }
}
