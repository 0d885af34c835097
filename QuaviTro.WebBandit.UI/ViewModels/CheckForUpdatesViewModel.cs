/*
 * Backs the check-for-updates window. It shows the running assembly version and, on request, runs
 * an update check through the Locator-provided UpdateManager. It then exposes whether a newer
 * version exists and which one it is. CheckingForUpdates is set around the check so the view can
 * show progress.
 */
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
    using QuaviTro.WebBandit.Domain.Context.Updates;
    using QuaviTro.WebBandit.Domain.Context.Version;
    using QuaviTro.WebBandit.Entities;
    using QuaviTro.WebBandit.UI.Core;
    using Version = System.Version;

    public class CheckForUpdatesViewModel : INotifyPropertyChanged
    {
        #region Fields

        private bool _newVersionAvailable;
        private Entities.Version _newVersion;
        private bool _checkingForUpdates;
        private Version _currentVersion;

        #endregion Fields


        #region CloseCommand

        public ICommand CloseCommand
        {
            // Each read builds a new RelayCommand. Its parameter must be the window to close, and
            // focus then returns to the main window.
            get { return new RelayCommand(o => { ((Window)o).Close(); Application.Current.MainWindow.Focus(); }); }
        }

        #endregion CloseCommand


        #region Properties

        public bool NewVersionAvailable
        {
            get { return _newVersionAvailable; }
            set
            {
                _newVersionAvailable = value; 
                OnPropertyChanged("NewVersionAvailable");
            }
        }

        public Entities.Version Version
        {
            get { return _newVersion; }
            set
            {
                _newVersion = value;
                OnPropertyChanged("Version");
            }
        }

        public bool CheckingForUpdates
        {
            get { return _checkingForUpdates; }

            set
            {
                _checkingForUpdates = value; 
                OnPropertyChanged("CheckingForUpdates");
            }
        }

        public Version CurrentVersion
        {
            get { return _currentVersion; }

            set
            {
                _currentVersion = value;
                OnPropertyChanged("CurrentVersion");
            }
        }

 
        #endregion Properties


        #region UpdateSoftwareCommand

        public ICommand UpdateSoftwareCommand
        {
            // Returns the shared command from Commands instead of one owned by this view model.
            get { return Commands.UpdateSoftwareCommand; }
        }

        #endregion UpdateSoftwareCommand

        #region Methods

        public void CheckForUpdatesNow()
        {
            // The whole check runs synchronously inside this call. CheckingForUpdates goes back to
            // false only after the result has been stored.
            CheckingForUpdates = true;
            UpdateManager updateManager = Locator<UpdateManager>.Value;
            Entities.Version availableVersion;
            NewVersionAvailable = updateManager.IsAnUpdateAvailable(out availableVersion);
            // Takes whatever the out parameter holds, even when no update is reported.
            Version = availableVersion;
            CheckingForUpdates = false;
        }

        public CheckForUpdatesViewModel()
        {
            // Set once here; the current version is not read again later.
            CurrentVersion = VersionManager.GetAssemblyVersion();
        }

        #endregion Methods


        #region BasePropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            if (null != handler) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion BasePropertyChanged
    }
}
