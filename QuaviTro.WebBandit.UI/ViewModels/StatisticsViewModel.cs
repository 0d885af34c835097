/*
 * Keeps per-miner artifact totals for the statistics view and updates them as miners report found
 * artifacts. Two sorted dictionaries keyed by miner display name are seeded from each miner's
 * current artifact count and registered for WPF cross-thread collection access. When a miner
 * raises OnArtifactFound, CompileStatistics posts work to the UI dispatcher, and UpdateIndicators
 * adds the batch size to that miner's total. Clear reseeds both dictionaries from the miners.
 * Update copies another instance's entries into this instance's existing collections.
 */
namespace QuaviTro.WebBandit.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Data;
    using QuaviTro.Framework.Threading;
    using QuaviTro.Framework.ToolBelt;
    using QuaviTro.WebBandit.Annotations;
    using QuaviTro.WebBandit.Common;
    using QuaviTro.WebBandit.Core;
    using QuaviTro.WebBandit.Core.Collections;
    using QuaviTro.WebBandit.Domain.Context.Miner;
    using QuaviTro.WebBandit.Models;
    using QuaviTro.WebBandit.Models.Models;
    using CsQuery.ExtensionMethods.Internal;

    public class StatisticsViewModel : INotifyPropertyChanged, INotifyCollectionChanged, IUpdate<StatisticsViewModel>
    {
        #region Fields

        /// <summary>
        /// Static, so every instance shares this flag: only the first StatisticsViewModel
        /// constructed subscribes to the miners' events.
        /// </summary>
        private static bool _eventsRegistered;
        private readonly MinerManager _minerManager;
        private ConcurrentObservableSortedDictionary<string, int> _artifactCountSeries;
        private SettingsViewModel _settings;
        private ComputerSpecification _computerSpecification;
        private ConcurrentObservableSortedDictionary<string, int> _artifactCountIndicator;
        private InfobarModel _infobar;
        private ApplicationActivityViewModel _activity;
        /// <summary>
        /// Time of the last series change. UpdateChart uses it to allow at most one change per five
        /// seconds.
        /// </summary>
        private DateTime _lastEntryTime = DateTime.Now;

        #endregion Fields

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (null != handler) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null) handler(this, e);
        }

        #endregion Events

        #region Constructors

        public StatisticsViewModel()
        {
            _minerManager = Locator<MinerManager>.Value;
            Settings = Locator<SettingsViewModel>.Value;
            Infobar = Locator<InfobarModel>.Value;
            ComputerSpecification = ComputerSpecification.Get();
            Activity = Locator<ApplicationActivityViewModel>.Value;
            // Order matters here. Both dictionaries must exist before RegisterUpdateEvent, because
            // once handlers are attached, events can arrive and read ArtifactCountIndicator.
            SetupArtifactTotalIndicators();
            SetupStatisticsSeries();
            RegisterUpdateEvent();
        }

        #endregion Constructors

        #region Properties

        public ConcurrentObservableSortedDictionary<string, int> ArtifactCountSeries
        {
            get { return _artifactCountSeries; }
            set
            {
                _artifactCountSeries = value;
                // Raises CollectionChanged with null arguments. Every setter below does the same,
                // so none of these properties raise PropertyChanged.
                OnCollectionChanged(null);
            }
        }

        public ConcurrentObservableSortedDictionary<string, int> ArtifactCountIndicator
        {
            get { return _artifactCountIndicator; }
            set
            {
                _artifactCountIndicator = value;
                OnCollectionChanged(null);
            }
        }

        public SettingsViewModel Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                OnCollectionChanged(null);
            }
        }

        public ComputerSpecification ComputerSpecification
        {
            get { return _computerSpecification; }
            set
            {
                _computerSpecification = value;
                OnCollectionChanged(null);
            }
        }

        public InfobarModel Infobar
        {
            get { return _infobar; }
            set
            {
                _infobar = value;
                OnCollectionChanged(null);
            }
        }

        public ApplicationActivityViewModel Activity
        {
            get { return _activity; }
            set
            {
                _activity = value;
                OnCollectionChanged(null);
            }
        }

        #endregion Properties

        #region Events

        private void SetupArtifactTotalIndicators()
        {
            // The dictionary is created once and afterwards only cleared, so the object the view
            // bound to stays the same across resets.
            if (ArtifactCountIndicator == null)
            {
                ArtifactCountIndicator = new ConcurrentObservableSortedDictionary<string, int>(new ArtifactComparer());
                // Registers the dictionary with WPF along with a lock looked up by a key built
                // from its type name. Bound views can then read it while it changes on another
                // thread.
                BindingOperations.EnableCollectionSynchronization(ArtifactCountIndicator,
                    SynchronizationLock.GetLock(Naming.GetMethodKey(ArtifactCountIndicator.GetType().FullName)));
            }
            else ArtifactCountIndicator.Clear();
            // Seeds one entry per miner with its current artifact count, so Clear resets totals to
            // each miner's present list size, not to zero. For example, a miner named Alpha
            // holding 12 artifacts starts at Alpha = 12.
            _minerManager.Miners.Select(
                miner =>
                    new KeyValuePair<string, int>(miner.Settings.DisplayName, miner.ViewModel.MinedArtifacts.Artifacts.Count))
                .ToList()
                .ForEach(entry => ArtifactCountIndicator.Add(entry.Key, entry.Value));
        }

        private void SetupStatisticsSeries()
        {
            if (ArtifactCountSeries == null)
            {
                ArtifactCountSeries = new ConcurrentObservableSortedDictionary<string, int>(new ArtifactComparer());
                BindingOperations.EnableCollectionSynchronization(ArtifactCountSeries,
                    SynchronizationLock.GetLock(Naming.GetMethodKey(ArtifactCountSeries.GetType().FullName)));
            }
            else ArtifactCountSeries.Clear();
            _minerManager.Miners.Select(
                miner =>
                    new KeyValuePair<string, int>(miner.Settings.DisplayName, miner.ViewModel.MinedArtifacts.Artifacts.Count))
                .ToList()
                .ForEach(entry => ArtifactCountSeries.Add(entry.Key, entry.Value));
        }

        #endregion Events

        #region Methods

        private void RegisterUpdateEvent()
        {
            // The static flag is checked and set under a shared lock, so two instances constructed
            // at the same moment cannot both subscribe.
            lock (SynchronizationLock.GetLock(""))
            {
                if (!_eventsRegistered)
                {
                    _eventsRegistered = true;

                    // Only miners in the manager at this moment get subscribed.
                    foreach (IMiner miner in _minerManager.Miners) miner.OnArtifactFound += CompileStatistics;
                }
            }
        }

        public void CompileStatistics(IMiner miner, IEnumerable<IArtifact> artifacts)
        {
            Action updateUI;
            lock (SynchronizationLock.GetLock(""))
            {
                // The artifacts sequence is not enumerated here. It becomes an array later, on the
                // UI thread, when the dispatcher runs this delegate. A null sequence makes the
                // delegate do nothing.
                updateUI = () =>
                {
                    if (artifacts != null)
                    {
                        IArtifact[] batch = artifacts.ToArray();
                        UpdateIndicators(miner, batch);
                    }
                };
                // BeginInvoke queues the update at DataBind priority and returns without waiting,
                // so the miner's thread does not wait on the UI.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind, updateUI);
            }
        }

        private void UpdateIndicators(IMiner miner, IEnumerable<IArtifact> artifacts)
        {
            // Only miners already seeded are updated; a display name not in the dictionary is
            // ignored. With Alpha at 12 and a batch of 3 artifacts, Alpha becomes 15.
            if (ArtifactCountIndicator.ContainsKey(miner.Settings.DisplayName))
                ArtifactCountIndicator[miner.Settings.DisplayName] = ArtifactCountIndicator[miner.Settings.DisplayName] +
                                                                     artifacts.Count();
        }

        private void UpdateChart(IMiner miner, IEnumerable<IArtifact> artifacts)
        {
            // The series changes only when more than five seconds have passed since the last
            // change. A batch arriving sooner, say two seconds after, is dropped rather than held
            // for later.
            bool timeToUpdateStatisticsSeries = _lastEntryTime.AddSeconds(5) < DateTime.Now;
            if (timeToUpdateStatisticsSeries)
            {
                if (ArtifactCountSeries.ContainsKey(miner.Settings.DisplayName))
                    ArtifactCountSeries[miner.Settings.DisplayName] = ArtifactCountSeries[miner.Settings.DisplayName] +
                                                                    artifacts.Count();
                _lastEntryTime = DateTime.Now;
            }
        }

        public void Clear()
        {
            SetupArtifactTotalIndicators();
            SetupStatisticsSeries();
        }

        /// <summary>
        /// A null replacement leaves everything unchanged. Otherwise each dictionary is created if
        /// missing, or cleared, and then filled from the replacement's entries. This keeps this
        /// instance's collection objects, so existing bindings stay attached.
        /// </summary>
        public void Update(StatisticsViewModel replacement)
        {
            if (replacement != null)
            {
                if (ArtifactCountSeries == null)
                {
                    ArtifactCountSeries = new ConcurrentObservableSortedDictionary<string, int>(new ArtifactComparer());
                    BindingOperations.EnableCollectionSynchronization(ArtifactCountSeries,
                        SynchronizationLock.GetLock(Naming.GetMethodKey(ArtifactCountSeries.GetType().FullName)));
                }
                else ArtifactCountSeries.Clear();
                ArtifactCountSeries.AddRange(replacement.ArtifactCountSeries);

                if (ArtifactCountIndicator == null)
                {
                    ArtifactCountIndicator = new ConcurrentObservableSortedDictionary<string, int>(new ArtifactComparer());
                    BindingOperations.EnableCollectionSynchronization(ArtifactCountIndicator,
                        SynchronizationLock.GetLock(Naming.GetMethodKey(ArtifactCountIndicator.GetType().FullName)));
                }
                else ArtifactCountIndicator.Clear();
                ArtifactCountIndicator.AddRange(replacement.ArtifactCountIndicator);
            }
        }

        #endregion Methods

        #region Nested type: ArtifactComparer

        private class ArtifactComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                // Orders display names ordinally, ignoring case, so Alpha and alpha compare as
                // equal.
                return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion Nested type: ArtifactComparer
    }
}
