namespace QuaviTro.WebBandit.Miners
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Controls;
    using QuaviTro.Framework.Threading;
    using QuaviTro.Framework.ToolBelt;
    using QuaviTro.WebBandit.Models;
    using QuaviTro.WebBandit.Models.Entity;
    using QuaviTro.WebBandit.Models.Models;
    using HtmlAgilityPack;
    using Newtonsoft.Json;

    /// <summary>
    /// The user control every miner derives from. It holds the miner's settings and view model
    /// (also its DataContext, so a miner's view binds straight to its options), digs the matches
    /// of the view model's regular expressions out of a page unless a miner digs its own way,
    /// tells observers of what it found, and writes it to the output file or posts it to the
    /// output URL.
    /// </summary>
    public class PresentationMiner : UserControl, IMiner
    {
        #region Fields

        /// <summary>
        /// The output settings given by SetupMiner or InitialiseOutputDestination; PostToUrl reads
        /// the push URL from them.
        /// </summary>
        private OutputSettings _outputSettings;

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="PresentationMiner"/> class.</summary>
        /// <param name="settings">The miner's settings; their Id names the miner in saved projects.</param>
        /// <param name="viewModel">The miner's view model, which holds what it has mined.</param>
        public PresentationMiner(MinerSettings settings, IMinerViewModel viewModel)
        {
            Settings = settings;
            ViewModel = viewModel;
            DataContext = viewModel;
        }

        #endregion

        #region Properties

        /// <summary>Gets or sets the settings.</summary>
        public MinerSettings Settings { get; set; }

        /// <summary>Gets the view model.</summary>
        public IMinerViewModel ViewModel { get; private set; }

        /// <summary>
        /// Gets or sets the file the artifacts are appended to, one a line: the miner's display
        /// name with ".txt" in the output folder, or null when no folder is set.
        /// </summary>
        public string DestinationFile { get; set; }

        /// <summary>Gets or sets a value indicating whether found artifacts are appended to DestinationFile.</summary>
        public bool CanSaveToDestinationFile { get; set; }

        /// <summary>Gets or sets a value indicating whether found artifacts are posted to the push URL.</summary>
        public bool CanPostToUrl { get; set; }

        #endregion

        #region Events

        /// <summary>Occurs when artifacts are found, with this miner as sender.</summary>
        public event Action<IMiner, IEnumerable<IArtifact>> OnArtifactFound;

        /// <summary>Occurs when the miner logs an error.</summary>
        public event Action<Exception> Log;

        #endregion

        #region Mining

        /// <summary>
        /// Collects the matches of every expression in ViewModel.RegularExpressions in the page's
        /// text, each made an artifact through CreateArtifact, and keeps those not mined before:
        /// they are added to the view model and returned. A page without matches gives an empty
        /// list.
        /// </summary>
        /// <param name="document">The page.</param>
        /// <param name="url">The page's address.</param>
        /// <returns>The new artifacts.</returns>
        public virtual IEnumerable<IArtifact> Dig(HtmlDocument document, string url)
        {
            var text = document.DocumentNode.InnerText;
            var foundArtifacts = ViewModel.RegularExpressions.ToArray()
                .SelectMany(expression => Regex.Matches(text, expression).Cast<Match>())
                .Select(match => CreateArtifact(match.Value))
                .ToArray();

            Artifact[] artifacts;
            // The lock makes the duplicate check and the add one step across concurrent digs.
            lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
            {
                // Except also drops duplicates within this page.
                artifacts = foundArtifacts.Except(ViewModel.MinedArtifacts.Artifacts.Intersect(foundArtifacts)).ToArray();
                ViewModel.MinedArtifacts.Artifacts.AddRange(artifacts);
            }

            return artifacts;
        }

        /// <summary>
        /// Makes an artifact of a value: a matched text, or a line read back from DestinationFile.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The artifact.</returns>
        public virtual Artifact CreateArtifact(string value)
        {
            return new Artifact(value);
        }

        /// <summary>Called before a run starts digging.</summary>
        public virtual void OnDigStart()
        {
        }

        /// <summary>Called after a run has stopped digging.</summary>
        public virtual void OnDigEnd()
        {
        }

        /// <summary>Raises OnArtifactFound with this miner and the artifacts.</summary>
        /// <param name="artifacts">The artifacts found.</param>
        public virtual void AlertObserversArtifactsFound(IEnumerable<IArtifact> artifacts)
        {
            OnArtifactFound?.Invoke(this, artifacts);
        }

        /// <summary>Raises Log with the exception.</summary>
        /// <param name="e">The exception.</param>
        public virtual void LogEvent(Exception e)
        {
            Log?.Invoke(e);
        }

        /// <summary>
        /// Empties the view model: its mined artifacts, and whatever else the miner's view model
        /// clears.
        /// </summary>
        public virtual void Clear()
        {
            ViewModel.Clear();
        }

        #endregion

        #region Project

        /// <summary>
        /// Keeps the settings and the view model in the entry of miners whose settings carry this
        /// miner's Id, adding the entry when there is none.
        /// </summary>
        /// <param name="miners">The project's miner data.</param>
        public virtual void SaveTo(List<MinerData> miners)
        {
            var data = miners.FirstOrDefault(m => m.Settings != null && m.Settings.Id == Settings.Id);
            if (data == null)
            {
                data = new MinerData();
                miners.Add(data);
            }

            data.Settings = Settings;
            data.SetViewModel(ViewModel);
        }

        /// <summary>
        /// Takes the settings and the view model from the entry of miners whose settings carry
        /// this miner's Id; without such an entry both stay as they are.
        /// </summary>
        /// <param name="miners">The project's miner data.</param>
        public virtual void LoadFrom(IEnumerable<MinerData> miners)
        {
            var data = miners == null ? null : miners.FirstOrDefault(m => m.Settings != null && m.Settings.Id == Settings.Id);
            if (data == null) return;

            Settings.Update(data.Settings);
            if (!string.IsNullOrWhiteSpace(data.ViewModel))
            {
                ViewModel.Update((IMinerViewModel) data.GetViewModel(ViewModel.GetType()));
            }
        }

        #endregion

        #region Output

        /// <summary>Prepares the output of a run; the email settings are not used by the miners.</summary>
        /// <param name="emailServerSettings">The email server settings.</param>
        /// <param name="outputSettings">The output settings.</param>
        public virtual void SetupMiner(EmailServerSettingsModel emailServerSettings, OutputSettings outputSettings)
        {
            InitialiseOutputDestination(outputSettings);
        }

        /// <summary>
        /// Sets DestinationFile to the miner's display name with ".txt" in the output folder, and
        /// CanSaveToDestinationFile when there is a folder; CanPostToUrl when pushing is on and a
        /// push URL is set. For example, the Phone miner with folder "C:\Mined" writes
        /// "C:\Mined\Phone.txt".
        /// </summary>
        /// <param name="outputSettings">The output settings.</param>
        public virtual void InitialiseOutputDestination(OutputSettings outputSettings)
        {
            _outputSettings = outputSettings;

            var hasFolder = outputSettings != null && !string.IsNullOrWhiteSpace(outputSettings.FolderPath);
            DestinationFile = hasFolder ? Path.Combine(outputSettings.FolderPath, string.Format("{0}.txt", Settings.DisplayName)) : null;
            CanSaveToDestinationFile = hasFolder;
            CanPostToUrl = outputSettings != null && outputSettings.ShouldPushToUrI && !string.IsNullOrWhiteSpace(outputSettings.PushUrI);
        }

        /// <summary>
        /// Appends the artifacts to DestinationFile, one a line (each artifact's ToString, its
        /// line breaks made spaces), creating the folder and the file when missing. Nothing is
        /// written without a DestinationFile.
        /// </summary>
        /// <param name="artifacts">The artifacts.</param>
        public virtual void SaveArtifacts(IEnumerable<IArtifact> artifacts)
        {
            if (string.IsNullOrWhiteSpace(DestinationFile)) return;

            var lines = artifacts.Select(artifact => Regex.Replace(artifact.ToString() ?? string.Empty, "\r\n|\r|\n", " ")).ToArray();

            // Pages are mined on several crawler threads; the lock keyed by the file keeps their
            // writes apart.
            lock (SynchronizationLock.GetLock(Naming.GetMethodKey(DestinationFile)))
            {
                var folder = Path.GetDirectoryName(DestinationFile);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                File.AppendAllLines(DestinationFile, lines);
            }
        }

        /// <summary>
        /// Posts the artifacts as a JSON array (the shape of ViewModel.ArtifactJsonFormat) to the
        /// push URL of the output settings, as UTF-8 "application/json".
        /// </summary>
        /// <param name="artifacts">The artifacts.</param>
        public virtual void PostToUrl(IEnumerable<IArtifact> artifacts)
        {
            var json = JsonConvert.SerializeObject(artifacts.ToArray());

            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.UploadString(_outputSettings.PushUrI, "POST", json);
            }
        }

        /// <summary>
        /// Reads DestinationFile back, each non-blank line made an artifact through
        /// CreateArtifact; empty when there is no such file.
        /// </summary>
        /// <returns>The artifacts in the file's order.</returns>
        public virtual IEnumerable<IArtifact> LoadArtifacts()
        {
            if (string.IsNullOrWhiteSpace(DestinationFile) || !File.Exists(DestinationFile))
            {
                return new IArtifact[0];
            }

            return File.ReadAllLines(DestinationFile)
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(CreateArtifact)
                .ToArray();
        }

        #endregion
    }
}
