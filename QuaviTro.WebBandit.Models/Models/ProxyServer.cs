/*
 * Describes one proxy server: its address and port, whether it requires authentication, and the
 * username, password and domain that go with it. Each setter stores the value first and then
 * raises PropertyChanged, with CallerMemberName supplying the property name. Clear resets every
 * value to null, zero or false, and Update copies all six values from another instance through the
 * setters, so a listener receives six separate notifications.
 */
namespace QuaviTro.WebBandit.Models.Models
{
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Annotations;

    /// <seealso cref="INotifyPropertyChanged" />
    /// <seealso cref="IUpdate{ProxyServer}" />
    public class ProxyServer : INotifyPropertyChanged, INotifyCollectionChanged, IUpdate<ProxyServer>
    {
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                // Writing the field before raising the event means a handler reading Address sees
                // the new value.
                OnPropertyChanged();
            }
        }

        public int Port
        { get
            {
                return _port;
            }
            set {
                _port = value;
                // Any int is accepted; no range check is made on the port here.
                OnPropertyChanged();
            }
        }

        public bool IsAuthenticationRequired
        { get {
                return _isAuthenticationRequired;
            }
            set {
                _isAuthenticationRequired = value;
                OnPropertyChanged();
            }
        }

        public string Username
        {
            get {
                return _username;
            }
            set {
                _username = value;
                OnPropertyChanged();
            }
        }

        public string Password
        { get {
                return _password;
            }
            set {
                _password = value;
                OnPropertyChanged();
            }
        }

        public string Domain
        {
            get {
                return _domain;
            }
             set {
                _domain = value;
                OnPropertyChanged();
            }
        }

        /// <summary>Empties this instance.</summary>
        public void Clear()
        {
            // Clear gives the same values a new instance starts with, since there is no
            // constructor and the fields default to null, 0 and false.
            Address = null;
            Port = 0;
            IsAuthenticationRequired = false;
            Username = null;
            Password = null;
            Domain = null;
        }

        /// <summary>Updates from replacement.</summary>
        /// <param name="replacement">The replacement.</param>
        public void Update(ProxyServer replacement)
        {
            // A null replacement leaves every value as it was instead of clearing it.
            if (replacement != null)
            {
                // Values are copied in declaration order; a handler that reacts to Address sees
                // the old Port and credentials until the later lines run.
                Address = replacement.Address;
                Port = replacement.Port;
                IsAuthenticationRequired = replacement.IsAuthenticationRequired;
                Username = replacement.Username;
                Password = replacement.Password;
                Domain = replacement.Domain;
            }
        }

        private string _address;

        private int _port;

        private bool _isAuthenticationRequired;

        private string _username;

        private string _password;

        private string _domain;

        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Notifies the property changed.</summary>
        /// <param name="propertyName">The name of the property.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call reads the event once, so raising it with no subscribers
            // does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Occurs when the collection changes.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>Raises the <see cref="CollectionChanged" /> event.</summary>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
    }
}
