using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Common.Arguments;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Cryptographer;
using QuaviTro.WebBandit.Domain.Context.License.Validation;
using QuaviTro.WebBandit.Models.Models;
using QuaviTro.WebBandit.UI.ViewModels;
using QuaviTro.WebBandit.UI.Views;
using QuaviTro.WebBandit.UI.Views.License;

namespace QuaviTro.WebBandit.UI.Core
{
    /// <summary>
    /// Licence enforcement: the program runs only while WebMinerLicenseProvider grants MainWindow a
    /// licence, that is while the licence manager holds a bought licence or a trial in force. A
    /// licence is written to the registry by the AdminService, started elevated, never by the
    /// program itself.
    /// </summary>
    public static class SoftwareActivation
    {
        #region Constants

        /// <summary>
        /// The AdminService program, beside this one.
        /// </summary>
        private const string AdminServiceFileName = "QuaviTro.WebBandit.UI.AdminService.exe";

        /// <summary>
        /// The AdminService's exit code for a registered licence.
        /// </summary>
        private const int LicenseRegisteredExitCode = 1;

        #endregion

        #region Methods

        /// <summary>
        /// Loads the licence and shows the activation window when there is no licence in force, or
        /// always when showWindow is set (the Activate command). Without a licence in force
        /// afterwards, onExit is called. A trial just started is followed by its limitations, and a
        /// trial already running at start by its information.
        /// </summary>
        public static void ActivateSoftware(Action onExit, bool showWindow)
        {
            var licenseManager = Locator<ApplicationLicenseManager>.Value;
            licenseManager.LoadLicense();
            var wasTrialInForce = licenseManager.IsLicensed && ApplicationLicenseManager.IsTrialLicense(licenseManager.License);
            var licenseViewModel = Locator<LicenseViewModel>.Value;
            licenseViewModel.Refresh();

            if (showWindow || !licenseManager.IsLicensed)
            {
                ShowDialog(new LicenseActivationWindow());
                licenseViewModel.Refresh();
            }

            UpdateTrialVersionFlags(licenseManager);

            if (!LicenseManager.IsValid(typeof(MainWindow)))
            {
                onExit();
                return;
            }

            if (ApplicationLicenseManager.IsTrialLicense(licenseManager.License))
            {
                if (!wasTrialInForce)
                {
                    ShowDialog(new AdvertiseTrialLimitationsWindow());
                }
                else if (!showWindow)
                {
                    Locator<TrialInformationViewModel>.Value.License = licenseManager.License;
                    ShowDialog(new TrialInformationWindow());
                }
            }
        }

        /// <summary>
        /// Registers the licence through the AdminService: its one argument is the command
        /// "update-license" with the key and the buyer, encrypted by ArgumentBuilder with
        /// SecurityKey's text; exit code 1 means registered. The licence is then loaded back, and
        /// true returned only when the loaded licence is this one and in force.
        /// </summary>
        public static bool RegisterLicense(WebMinerLicense license)
        {
            var licenseManager = Locator<ApplicationLicenseManager>.Value;
            var isRegistered = false;
            try
            {
                var argument = new ArgumentBuilder(SecurityKey.GetCypherKey()).Encode("update-license", license.LicenseKey, license.Buyer);
                var startInfo = new ProcessStartInfo
                {
                    FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AdminServiceFileName),
                    Arguments = string.Format("\"{0}\"", argument),
                    UseShellExecute = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                // Writing to HKEY_LOCAL_MACHINE needs an administrator on Windows.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    startInfo.Verb = "runas";
                }

                using (var process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    isRegistered = process.ExitCode == LicenseRegisteredExitCode;
                }
            }
            catch (Exception exception)
            {
                // Also reached when the user declines the elevation.
                Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
            }

            licenseManager.LoadLicense();
            return isRegistered && licenseManager.IsLicensed && licenseManager.License == license;
        }

        /// <summary>
        /// The view models read the trial state once, when made; a licence change updates them.
        /// </summary>
        private static void UpdateTrialVersionFlags(ApplicationLicenseManager licenseManager)
        {
            var isTrialVersion = licenseManager.IsLicensed && ApplicationLicenseManager.IsTrialLicense(licenseManager.License);
            Locator<MainViewModel>.Value.IsTrialVersion = isTrialVersion;
            Locator<SettingsViewModel>.Value.IsTrialVersion = isTrialVersion;
        }

        /// <summary>
        /// Shows the window modally over the main window when that is on screen.
        /// </summary>
        private static void ShowDialog(Window window)
        {
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow != null && !ReferenceEquals(mainWindow, window) && mainWindow.IsVisible)
            {
                window.Owner = mainWindow;
            }

            window.ShowDialog();
        }

        #endregion
    }
}
