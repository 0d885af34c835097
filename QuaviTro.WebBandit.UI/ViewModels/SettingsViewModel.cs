/*
 * Backs the settings view over the ProjectModel from Locator. Setting Project raises its
 * notification and then recomputes IsSearchToFixedDepthVisible from the crawler settings, and the
 * trial flag is derived from ApplicationLicenseManager. Two lazily created commands let the user
 * browse for the output folder, which is written into Project.OutputSettings, and open the proxy
 * window as a modal dialog.
 */
using QuaviTro.WebBandit.Annotations;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Core;
using QuaviTro.WebBandit.Domain.Context.License.Validation;
using QuaviTro.WebBandit.Models.Models;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using QuaviTro.WebBandit.Models;
using QuaviTro.WebBandit.UI.Views.Windows;

namespace QuaviTro.WebBandit.UI.ViewModels
{
    public class SettingsViewModel : INotifyPropertyChanged
    {
        private ProjectModel _project;
        private Visibility _isSearchToFixedDepthVisible;
        private ICommand _getPathCommand;
        private ICommand _addProxyServerCommand;
        private bool _isTrialVersion;

        public Visibility IsSearchToFixedDepthVisible
        {
            get { return _isSearchToFixedDepthVisible; }
            set { _isSearchToFixedDepthVisible = value; OnPropertyChanged("IsSearchToFixedDepthVisible"); }
        }

        public ProjectModel Project
        {
            get { return _project; }
            set 
            { 
                _project = value; 
                OnPropertyChanged("Project");
                ProjectChanged();
            }
        }

        public ICommand GetPathCommand
        {
            // The command is built on first read and then reused, so every binding gets the same
            // instance.
            get { return _getPathCommand ?? (_getPathCommand = new GenericCommand(GetPathCommandAction, true)); }
        }

        public ICommand AddProxyServerCommand
        {
            get { return _addProxyServerCommand ?? (_addProxyServerCommand = new GenericCommand(AddProxyServerCommandAction, true)); }
        }

        public bool IsTrialVersion
        {
            get { return _isTrialVersion; }
            set { _isTrialVersion = value; OnPropertyChanged("IsTrialVersion"); }
        }

        void GetPathCommandAction(object obj)
        {
            var path = BrowseDialogHelper.GetFolderPath();
            // A null, empty or whitespace path leaves the current output folder as it was.
            if (!string.IsNullOrWhiteSpace(path))
            {
                Project.OutputSettings.FolderPath = path;
            }
        }

        void AddProxyServerCommandAction(object obj)
        {
            // The owner is the single active window. Single throws if no window, or more than one,
            // is active, and ShowDialog blocks until the proxy window closes.
            var proxyWindow = new ProxyWindow() { Owner = Application.Current.Windows.Cast<Window>().Single(w => w.IsActive) };
            proxyWindow.ShowDialog();
        }

        public void ProjectChanged()
        {
            // With no crawler settings the visibility keeps its previous value. Otherwise true
            // maps to Visible and false to Collapsed, which also frees the control's layout space.
            if (Project.CrawlerSettings != null)
                IsSearchToFixedDepthVisible = Project.CrawlerSettings.IsSearchToFixedDepthVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public SettingsViewModel()
        {
            var licenseManager = Locator<ApplicationLicenseManager>.Value;
            // Assigning through the setter runs ProjectChanged, so the fixed-depth visibility is
            // set before any view binds.
            Project = Locator<ProjectModel>.Value;
            IsTrialVersion = licenseManager.IsLicensed && ApplicationLicenseManager.IsTrialLicense(licenseManager.License);
        }

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        #region Methods
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
