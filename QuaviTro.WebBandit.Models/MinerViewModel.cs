namespace QuaviTro.WebBandit.Models
{
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Data;
    using System.Xml.Serialization;
    using Framework;
    using Framework.Threading;
    using Framework.ToolBelt;
    using WebBandit.Models;
    using WebBandit.Models.Models;

    /// <seealso cref="INotifyPropertyChanged" />
    public class MinerViewModel : IMinerViewModel
    {
        /// <summary>
        ///   Gets the mined artifacts.
        /// </summary>
        /// <value>The mined artifacts.</value>
        [XmlIgnore]
        public ArtifactsModel MinedArtifacts
        {
            get
            {
                return _minedArtifacts;
            }
            set
            {
                _minedArtifacts = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///   Gets the regular expressions.
        /// </summary>
        /// <value>The regular expressions.</value>
        public ObservableRangeCollection<string> RegularExpressions
        {
            get
            {
                return _regularExpressions;
            }
            set
            {
                _regularExpressions = value;
                // Replacing the collection raises PropertyChanged, so bindings read the new list,
                // and CollectionChanged with null event args. Handlers must accept null args.
                OnPropertyChanged();
                OnCollectionChanged(null);
            }
        }

        /// <summary>
        ///   Gets or sets the artifact json format.
        /// </summary>
        /// <value>The artifact json format.</value>
        public string ArtifactJsonFormat
        {
            get
            {
                return _artifactJsonFormat;
            }
            set
            {
                _artifactJsonFormat = value;
                OnPropertyChanged();
            }
        }

        private ArtifactsModel _minedArtifacts;

        private ObservableRangeCollection<string> _regularExpressions;

        private string _artifactJsonFormat;

        /// <summary>Initializes a new instance of the <see cref="MinerViewModel"/> class.</summary>
        public MinerViewModel()
        {
            MinedArtifacts = new ArtifactsModel();

            RegularExpressions = new ObservableRangeCollection<string>();
            // Lets WPF bindings read the collection while other threads change it. The lock key
            // comes from the collection's type name, so every collection of this type uses the
            // same key. Code that writes to it on another thread must hold that lock.
            BindingOperations.EnableCollectionSynchronization(RegularExpressions, SynchronizationLock.GetLock(Naming.GetMethodKey(RegularExpressions.GetType().FullName)));
        }

        #region INotifyPropertyChanged Implimentation

        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Notifies the property changed.</summary>
        /// <param name="propertyName">The name of the property.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region INotifyCollectionChanged Implimentation

        /// <summary>
        ///   Occurs when the collection changes.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        ///   Raises the <see cref="CollectionChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        #endregion

        public virtual void Clear()
        {
            // The existing ArtifactsModel is emptied rather than replaced, so anything bound to it
            // stays attached. A new one is created only when it is null.
            if (MinedArtifacts != null)
            {
                MinedArtifacts.Clear();
            }
            else
            {
                MinedArtifacts = new ArtifactsModel();
            }

            // An existing expression list is kept with its contents. Only a null list is replaced,
            // and the new instance needs its own synchronization registration.
            if (RegularExpressions != null) return;
            RegularExpressions = new ObservableRangeCollection<string>();
            BindingOperations.EnableCollectionSynchronization(RegularExpressions, SynchronizationLock.GetLock(Naming.GetMethodKey(RegularExpressions.GetType().FullName)));
        }

        public virtual void Update(IMinerViewModel replacement)
        {
            if (replacement != null)
            {
                // Only the mined artifacts are copied. RegularExpressions and ArtifactJsonFormat
                // stay as they are. MinedArtifacts must be non-null here.
                MinedArtifacts.Update(replacement.MinedArtifacts);
            }
        }
    }
}
