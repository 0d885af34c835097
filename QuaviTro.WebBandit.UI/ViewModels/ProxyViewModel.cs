namespace QuaviTro.WebBandit.UI.ViewModels
{
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using QuaviTro.WebBandit.Annotations;
    using QuaviTro.WebBandit.Common;
    using QuaviTro.WebBandit.Core;
    using QuaviTro.WebBandit.Models.Models;
    using QuaviTro.WebBandit.UI.Views.Windows;

    /// <summary>
    /// Backs the proxy window: edits the located project's ProxyModel (use a proxy, cycle the
    /// servers every so many pages) and adds and removes its proxy servers.
    /// </summary>
    public class ProxyViewModel : INotifyPropertyChanged
    {
        #region Fields

        private ProjectModel _project;
        private ProxyServer _newProxyServer;
        private ProxyServer _selectedProxyServer;
        private ICommand _addProxyServerCommand;
        private ICommand _removeProxyServerCommand;
        private ICommand _closeCommand;

        #endregion Fields

        #region Constructors

        public ProxyViewModel()
        {
            Project = Locator<ProjectModel>.Value;
            NewProxyServer = new ProxyServer();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The window binds Project.ProxyModel, so a ProxyModel swapped into the project is still
        /// the one edited.
        /// </summary>
        public ProjectModel Project
        {
            get { return _project; }
            set
            {
                _project = value;
                OnPropertyChanged("Project");
            }
        }

        /// <summary>
        /// The entry being typed in; Add copies it into the list and starts a blank one.
        /// </summary>
        public ProxyServer NewProxyServer
        {
            get { return _newProxyServer; }
            set
            {
                _newProxyServer = value;
                OnPropertyChanged("NewProxyServer");
            }
        }

        public ProxyServer SelectedProxyServer
        {
            get { return _selectedProxyServer; }
            set
            {
                _selectedProxyServer = value;
                OnPropertyChanged("SelectedProxyServer");
            }
        }

        /// <summary>
        /// Takes the window's PasswordBox as its parameter, since a PasswordBox cannot be bound;
        /// its password goes with the entry and the box is cleared.
        /// </summary>
        public ICommand AddProxyServerCommand
        {
            get { return _addProxyServerCommand ?? (_addProxyServerCommand = new GenericCommand(AddProxyServerCommandAction, AddProxyServerCommandCanExecute)); }
        }

        public ICommand RemoveProxyServerCommand
        {
            get { return _removeProxyServerCommand ?? (_removeProxyServerCommand = new GenericCommand(RemoveProxyServerCommandAction, RemoveProxyServerCommandCanExecute)); }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new GenericCommand(CloseCommandAction, true)); }
        }

        #endregion Properties

        #region Methods

        private void AddProxyServerCommandAction(object parameter)
        {
            var proxyServer = new ProxyServer();
            proxyServer.Update(NewProxyServer);
            var passwordBox = parameter as PasswordBox;
            if (passwordBox != null)
            {
                proxyServer.Password = passwordBox.Password;
                passwordBox.Clear();
            }
            Project.ProxyModel.ProxyServers.Add(proxyServer);
            NewProxyServer = new ProxyServer();
        }

        /// <summary>
        /// An entry needs an address and a port from 1 to 65535.
        /// </summary>
        private bool AddProxyServerCommandCanExecute()
        {
            return NewProxyServer != null && !string.IsNullOrWhiteSpace(NewProxyServer.Address) &&
                   NewProxyServer.Port > 0 && NewProxyServer.Port <= 65535;
        }

        private void RemoveProxyServerCommandAction(object parameter)
        {
            Project.ProxyModel.ProxyServers.Remove(SelectedProxyServer);
            SelectedProxyServer = null;
        }

        private bool RemoveProxyServerCommandCanExecute()
        {
            return SelectedProxyServer != null;
        }

        private void CloseCommandAction(object parameter)
        {
            // Copied to an array first so closing does not change the collection being enumerated.
            var windows = Application.Current.Windows.Cast<Window>().Where(window => window.GetType() == typeof(ProxyWindow)).ToArray();
            foreach (var window in windows) window.Close();
        }

        #endregion Methods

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
