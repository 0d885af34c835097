namespace QuaviTro.WebBandit.Models.Models
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <seealso cref="INotifyPropertyChanged" />
    /// <seealso cref="IUpdate{EmailServerSettingsModel}" />
    public class EmailServerSettingsModel : INotifyPropertyChanged, IUpdate<EmailServerSettingsModel>
    {
        /// <summary>
        /// Starts with no server, port 0 and both security flags off.
        /// </summary>
        public EmailServerSettingsModel()
        {
            Clear();
        }

        public string SmtpServer
        {
            get
            {
                return _smtpServer;
            }
            set {
                _smtpServer = value;
                // CallerMemberName supplies the property name, so the setter passes nothing.
                OnPropertyChanged();
            }
        }

        public string UserName
        {
            get
            {
                return _username;
            }
            set {
                _username = value;
                OnPropertyChanged();
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                OnPropertyChanged();
            }
        }

        /// <summary>Gets or sets a value indicating whether this <see cref="EmailServerSettingsModel"/> should require secure logon.</summary>
        /// <value>
        ///   <c>true</c> if 'secure socket' logon; otherwise, <c>false</c>.
        /// </value>
        public bool RequireSecureLogon
        {
            get
            {
                return _requireSecureLogon;
            }
            set
            {
                _requireSecureLogon = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// No range check: 0, negative values or values above 65535 are stored as given.
        /// </summary>
        public int PortNumber
        {
            get
            {
                return _portNumber;
            }
            set {
                _portNumber = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether to use TLS/SSL.
        /// </summary>
        /// <value><c>true</c> if we should use TLS/SSL; otherwise, <c>false</c>.</value>
        public bool UseTlsOrSsl
        {
            get {
                return _useTlsOrSsl;
            }
            set
            {
                _useTlsOrSsl = value;
                OnPropertyChanged();
            }
        }

        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Notifies the property changed.</summary>
        /// <param name="propertyName">The name of the property.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _smtpServer;

        private string _username;

        private string _password;

        private int _portNumber;

        private bool _useTlsOrSsl;

        private bool _requireSecureLogon;

        /// <summary>Empties this instance.</summary>
        public void Clear()
        {
            // Clear and Update assign through the setters, so bound screens get one notification
            // per property.
            SmtpServer = null;
            UserName = null;
            Password = null;
            PortNumber = 0;
            UseTlsOrSsl = false;
            RequireSecureLogon = false;
        }

        /// <summary>Updates from replacement.</summary>
        /// <param name="replacement">The replacement.</param>
        public void Update(EmailServerSettingsModel replacement)
        {
            // A null replacement leaves the current values unchanged.
            if (replacement != null)
            {
                SmtpServer = replacement.SmtpServer;
                UserName = replacement.UserName;
                Password = replacement.Password;
                PortNumber = replacement.PortNumber;
                UseTlsOrSsl = replacement.UseTlsOrSsl;
                RequireSecureLogon = replacement.RequireSecureLogon;
            }
        }
    }
}
