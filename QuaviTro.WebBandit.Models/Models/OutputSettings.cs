/*
 * Holds where mined output goes: a folder path, a push URI and a flag for whether to push to that
 * URI. Each setter stores its value and then raises PropertyChanged named by CallerMemberName, so
 * bound views refresh. The constructor calls Clear to set the starting values, and Update copies
 * all three values from another instance.
 */
namespace QuaviTro.WebBandit.Models.Models
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class OutputSettings : IUpdate<OutputSettings>, IModel, INotifyPropertyChanged
    {
        private string _folderPath;

        private string _pushUri;

        private bool _shouldPushToUrI;

        public string FolderPath
        { get {
                return _folderPath;
            }
            set {
                _folderPath = value;
                // The field is written before the event fires, so a handler reading FolderPath
                // already sees the new value.
                OnPropertyChanged();
            }
        }

        public string PushUrI
        { get {
                return _pushUri;
            }
            set {
                _pushUri = value;
                OnPropertyChanged();
            }
        }

        public bool ShouldPushToUrI
        { get {
                return _shouldPushToUrI;
            }
            set {
                _shouldPushToUrI = value;
                OnPropertyChanged();
            }
        }

        /// <summary>Initializes a new instance of the <see cref="OutputSettings" /> class.</summary>
        public OutputSettings()
        {
            // Clear goes through the setters, so PropertyChanged is raised three times here,
            // before any handler can be attached.
            Clear();
        }

        /// <summary>Empties this instance.</summary>
        public void Clear()
        {
            FolderPath = null;
            PushUrI = null;
            ShouldPushToUrI = false;
        }

        /// <summary>Updates from replacement.</summary>
        /// <param name="replacement">The replacement.</param>
        public void Update(OutputSettings replacement)
        {
            // A null replacement is ignored, so every current value is kept rather than cleared.
            if (replacement != null)
            {
                // Each assignment raises its own notification, so listeners see three separate
                // events for one Update.
                FolderPath = replacement.FolderPath;
                PushUrI = replacement.PushUrI;
                ShouldPushToUrI = replacement.ShouldPushToUrI;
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
    }
}
