namespace QuaviTro.WebBandit.Models.Models
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Annotations;

    /// <seealso cref="INotifyPropertyChanged" />
    /// <seealso cref="IUpdate{UiSettingsModel}" />
    public class UiSettingsModel : INotifyPropertyChanged, IUpdate<UiSettingsModel>, IModel
    {
        /// <summary>
        ///   Occurs when [configure minimizing to system tray].
        /// </summary>
        public event Action<bool> ConfigureMinimizingToSystemTray;

        /// <summary>
        /// Every set, including from Clear and Update, fires ConfigureMinimizingToSystemTray before
        /// PropertyChanged, even if the value is unchanged.
        /// </summary>
        public bool MinimizeToSystemTray
        {
            set
            {
                _minimizedToSystemTray = value;
                // The field is assigned before this call, so handlers that read the property see
                // the new value.
                ConfigureMinimizingToSystemTray?.Invoke(value);
                OnPropertyChanged();
            }
            get
            {
                return _minimizedToSystemTray;
            }
        }

        private bool _minimizedToSystemTray;

        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Notifies the property changed.</summary>
        /// <param name="propertyName">The name of the property.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Empties this instance.</summary>
        public void Clear()
        {
            MinimizeToSystemTray = false;
        }

        /// <summary>Updates from replacement.</summary>
        /// <param name="replacement">The replacement.</param>
        public void Update(UiSettingsModel replacement)
        {
            if (replacement != null)
            {
                MinimizeToSystemTray = replacement.MinimizeToSystemTray;
            }
        }
    }
}
