using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.Activity;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Connection;
using QuaviTro.WebBandit.Domain.Context.License.Validation;
using QuaviTro.WebBandit.Models.Models;
using QuaviTro.WebBandit.Models.ValueTypes;
using QuaviTro.WebBandit.UI.ViewModels;

namespace QuaviTro.WebBandit.UI
{
    /// <summary>
    /// The program: it opens the main window (StartupUri) and holds the view model locator for the
    /// views' bindings. The main window starts the info bar's scheduler and the ping once loaded.
    /// </summary>
    public partial class App : Application
    {
        #region Constants

        private const double BytesPerMegabyte = 1024d * 1024d;

        #endregion

        #region Fields

        private DispatcherTimer _scheduler;
        private Process _process;
        private TimeSpan _lastProcessorTime;
        private DateTime _lastSampleTime;

        #endregion

        #region Methods

        /// <summary>
        /// Updates the info bar figures every second on the UI thread: the process's working set,
        /// private and managed memory in MB, its share of all processors in percent, and while a run
        /// is going, how long it has run. A second call changes nothing.
        /// </summary>
        public void StartScheduler()
        {
            if (_scheduler != null) return;

            _process = Process.GetCurrentProcess();
            _lastProcessorTime = _process.TotalProcessorTime;
            _lastSampleTime = DateTime.Now;
            _scheduler = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromSeconds(1) };
            _scheduler.Tick += (sender, args) => UpdateInfobar();
            _scheduler.Start();
        }

        /// <summary>
        /// Posts the licence key and this machine's IPv4 address to the ping address of the
        /// services, in the background; without a licence there is nothing to post.
        /// </summary>
        public void RegisterPing()
        {
            var license = Locator<ApplicationLicenseManager>.Value.License;
            if (license == null) return;

            var pingUrl = string.Format("{0}/api/ping", ServiceAddressManager.GetServiceUrl());
            Task.Run(() =>
            {
                try
                {
                    new ProxyPingManager().RegisterPingProxy(license.LicenseKey, GetIpV4Address(), pingUrl);
                }
                catch (Exception exception)
                {
                    Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
                }
            });
        }

        private void UpdateInfobar()
        {
            var infobar = Locator<InfobarModel>.Value;
            var now = DateTime.Now;

            _process.Refresh();
            infobar.ApplicationWorkingSetMemoryUsage = _process.WorkingSet64 / BytesPerMegabyte;
            infobar.ApplicationPrivateMemoryUsage = _process.PrivateMemorySize64 / BytesPerMegabyte;
            infobar.ApplicationTotalMemoryUsage = GC.GetTotalMemory(false) / BytesPerMegabyte;

            // Processor time used since the last tick, over the time all processors had.
            var processorTime = _process.TotalProcessorTime;
            var elapsed = (now - _lastSampleTime).TotalMilliseconds * Environment.ProcessorCount;
            if (elapsed > 0)
            {
                infobar.ApplicationCpuUsage = (float)((processorTime - _lastProcessorTime).TotalMilliseconds / elapsed * 100);
            }
            _lastProcessorTime = processorTime;
            _lastSampleTime = now;

            // A run resumed after a pause has one MiningRunTime per part; the duration counts them
            // all, the part going on up to now. It stays as it was once the run ends.
            var activity = Locator<ApplicationActivityViewModel>.Value;
            if (activity.IsRunning == MiningState.Running && activity.MiningRunTimes != null)
            {
                var duration = activity.MiningRunTimes.Aggregate(TimeSpan.Zero,
                    (total, runTime) => total + ((runTime.EndTime ?? now) - runTime.StartTime));
                infobar.MiningRunDuration = TimeSpan.FromSeconds(Math.Floor(duration.TotalSeconds));
            }
        }

        /// <summary>
        /// The first IPv4 address of this machine, or an empty string when it has none.
        /// </summary>
        private static string GetIpV4Address()
        {
            var address = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return address == null ? string.Empty : address.ToString();
        }

        #endregion
    }
}
