/*
 * Gathers everything a project holds: its file path, sources, crawler, UI, output, email and proxy
 * settings, and a list of miner data. The nested models come from Locator<T>.Value at construction
 * and afterwards are cleared or updated in place. The miner data list is a plain List that Update
 * replaces outright. Property setters raise PropertyChanged, except MinerData, which raises
 * CollectionChanged with null arguments.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Specialized;
using QuaviTro.WebBandit.Annotations;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Models.Entity;

namespace QuaviTro.WebBandit.Models.Models
{
    public class ProjectModel : INotifyPropertyChanged, INotifyCollectionChanged, IUpdate<ProjectModel>
    {
        public ProjectModel()
        {
            EmailServerSettings = Locator<EmailServerSettingsModel>.Value;
            OutputSettings = Locator<OutputSettings>.Value;
            // Unlike the other members, the miner data list is created fresh for each project
            // rather than taken from Locator.
            MinerData = new List<MinerData>();
            UiSettings = Locator<UiSettingsModel>.Value;
            CrawlerSettings = Locator<CrawlerSettingsModel>.Value;
            Sources = Locator<SourcesModel>.Value;
            ProxyModel = Locator<ProxyModel>.Value;
        }

        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                OnPropertyChanged();
            }
        }

        private SourcesModel _sources;
        public SourcesModel Sources
        {
            get { return _sources; }
            set
            {
                _sources = value;
                OnPropertyChanged();
            }
        }

        private CrawlerSettingsModel _crawlerSettings;
        public CrawlerSettingsModel CrawlerSettings
        {
            get { return _crawlerSettings; }
            set
            {
                _crawlerSettings = value;
                OnPropertyChanged();
            }
        }

        private UiSettingsModel _uiSettings;
        public UiSettingsModel UiSettings
        {
            get { return _uiSettings; }
            set
            {
                _uiSettings = value;
                OnPropertyChanged();
            }
        }

        private List<MinerData> _minerData;
        /// <summary>
        /// Assigning a new list raises CollectionChanged, but adding to or removing from the list
        /// does not, since List&lt;T&gt; sends no notifications.
        /// </summary>
        public List<MinerData> MinerData
        {
            get { return _minerData; }
            set
            {
                _minerData = value;
                OnCollectionChanged(null);
            }
        }

        private OutputSettings _outputSettings;
        public OutputSettings OutputSettings
        {
            get { return _outputSettings; }
            set
            {
                _outputSettings = value;
                OnPropertyChanged();
            }
        }

        private EmailServerSettingsModel _emailServerSettings;
        public EmailServerSettingsModel EmailServerSettings
        {
            get { return _emailServerSettings; }
            set
            {
                _emailServerSettings = value;
                OnPropertyChanged();
            }
        }

        private ProxyModel _proxyModel;
        public ProxyModel ProxyModel
        {
            get { return _proxyModel; }
            set
            {
                _proxyModel = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Requires every nested model to be non-null; a null assigned through a public setter
        /// would throw here. The nested Clear calls reset state without replacing the instances.
        /// </summary>
        public void Clear()
        {
            FilePath = null;
            Sources.Clear();
            CrawlerSettings.Clear();
            UiSettings.Clear();
            // List<T>.Clear empties the list without raising CollectionChanged, so listeners of
            // this model are not told.
            MinerData.Clear();
            OutputSettings.Clear();
            EmailServerSettings.Clear();
            ProxyModel.Clear();
        }

        /// <summary>
        /// Nested models receive the replacement's values through their own Update, so the
        /// references held here stay the same; MinerData alone is swapped for a copy of the
        /// replacement's list. A null replacement changes nothing.
        /// </summary>
        public void Update(ProjectModel replacement)
        {
            if (replacement != null)
            {
                FilePath = replacement.FilePath;
                Sources.Update(replacement.Sources);
                CrawlerSettings.Update(replacement.CrawlerSettings);
                UiSettings.Update(replacement.UiSettings);
                OutputSettings.Update(replacement.OutputSettings);
                EmailServerSettings.Update(replacement.EmailServerSettings);
                ProxyModel.Update(replacement.ProxyModel);
                // Because the list is copied, later changes to the replacement's list do not reach
                // this model; a null list in the replacement makes the List constructor throw
                // ArgumentNullException.
                MinerData = new List<MinerData>(replacement.MinerData);
            }
        }
    }
}
