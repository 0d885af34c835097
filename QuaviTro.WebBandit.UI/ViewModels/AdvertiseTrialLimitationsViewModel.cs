namespace QuaviTro.WebBandit.UI.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;
    using QuaviTro.WebBandit.Annotations;
    using QuaviTro.WebBandit.Common;
    using QuaviTro.WebBandit.Core;
    using QuaviTro.WebBandit.Domain.Context.License.Validation;
    using QuaviTro.WebBandit.UI.Core;

    /// <summary>
    /// Backs the window that tells what the trial allows: a trial of TrialLength days, once per
    /// computer, and how many of its days are left; and offers to buy a licence.
    /// </summary>
    public class AdvertiseTrialLimitationsViewModel : INotifyPropertyChanged
    {
        #region Fields

        private ICommand _closeWindowCommand;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The length of the trial in days.
        /// </summary>
        public int TrialLength
        {
            get { return (int)ApplicationLicenseManager.TrialLength.TotalDays; }
        }

        /// <summary>
        /// Read from the licence manager on each read. While the trial licence is in use, the whole
        /// days left of it (0 once it has run out); otherwise the whole trial when it has never been
        /// used on this computer, and 0 when it has.
        /// </summary>
        public int DaysRemaining
        {
            get
            {
                var licenseManager = Locator<ApplicationLicenseManager>.Value;
                if (ApplicationLicenseManager.IsTrialLicense(licenseManager.License))
                {
                    var remaining = licenseManager.License.Created + ApplicationLicenseManager.TrialLength - DateTime.Now;
                    return remaining > TimeSpan.Zero ? (int)Math.Ceiling(remaining.TotalDays) : 0;
                }
                return licenseManager.HasTrialBeenPreviouslyUsed ? 0 : TrialLength;
            }
        }

        public ICommand BuySoftwareCommand
        {
            get { return Commands.BuyActivationKey; }
        }

        /// <summary>
        /// The parameter must be the window to close. Focus then returns to the main window.
        /// </summary>
        public ICommand CloseWindowCommand
        {
            get { return _closeWindowCommand ?? (_closeWindowCommand = new GenericCommand(o => { ((Window)o).Close(); Application.Current.MainWindow.Focus(); }, true)); }
        }

        #endregion Properties

        #region BasePropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (null != handler) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion BasePropertyChanged
    }
}
