/*
 * Keeps a list of artifacts in one observable collection that WPF bindings may read from other
 * threads. The collection is built once and registered with
 * BindingOperations.EnableCollectionSynchronization under a lock from SynchronizationLock. From
 * then on it is emptied or extended in place, so bindings keep pointing at the same instance.
 */
using System.Collections.Specialized;
using System.Windows.Data;
using System.Xml.Serialization;
using QuaviTro.Framework;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.Framework.Threading;

namespace QuaviTro.WebBandit.Models.Models
{
    public class ArtifactsModel : INotifyCollectionChanged, IUpdate<ArtifactsModel>, IModel
    {
        private ObservableRangeCollection<Artifact> _artifacts;

        /// <summary>
        /// Excluded from XML serialization, so a serialized model carries no artifacts.
        /// </summary>
        [XmlIgnore]
        public ObservableRangeCollection<Artifact> Artifacts
        {
            get { return _artifacts; }
            private set
            {
                // The reference is swapped under a lock, and the change event goes out with null
                // arguments, so listeners learn only that the collection was replaced.
                lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
                {
                    _artifacts = value;
                    OnCollectionChanged(null);
                };
            }
        }

        public ArtifactsModel()
        {
            Clear();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null) handler(this, e);
        }

        public void Clear()
        {
            if (Artifacts != null)
            {
                Artifacts.Clear();
            }
            else
            {
                Artifacts = new ObservableRangeCollection<Artifact>();
                BindingOperations.EnableCollectionSynchronization(Artifacts, SynchronizationLock.GetLock(Naming.GetMethodKey(Artifacts.GetType().FullName)));
            }
        }

        /// <summary>
        /// Appends the replacement's artifacts to the current ones without clearing first; a null
        /// replacement changes nothing.
        /// </summary>
        public void Update(ArtifactsModel replacement)
        {
            if (replacement != null)
            {
                if (Artifacts != null)
                {
                    Artifacts.AddRange(replacement.Artifacts);
                }
                else
                {
                    Artifacts = new ObservableRangeCollection<Artifact>(replacement.Artifacts);
                    BindingOperations.EnableCollectionSynchronization(Artifacts, SynchronizationLock.GetLock(Naming.GetMethodKey(Artifacts.GetType().FullName)));
                }
            }
        }
    }
}
