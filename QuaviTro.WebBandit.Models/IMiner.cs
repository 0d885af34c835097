/*
 * Sets out a component that pulls artifacts out of a parsed HTML page and passes them to
 * observers, storage, a destination file or a URL. Dig takes an HtmlDocument with the page URL and
 * returns the artifacts it finds. OnDigStart and OnDigEnd are hooks around digging.
 * AlertObserversArtifactsFound sits beside the OnArtifactFound event, and LogEvent sits beside the
 * Log event. SetupMiner takes email server and output settings, InitialiseOutputDestination takes
 * output settings alone, and the CanSaveToDestinationFile and CanPostToUrl flags sit next to
 * DestinationFile and PostToUrl.
 */
using QuaviTro.WebBandit.Models.Entity;
using QuaviTro.WebBandit.Models.Models;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;

namespace QuaviTro.WebBandit.Models
{
    public interface IMiner
    {
        MinerSettings         Settings      { get; set; }

        IMinerViewModel       ViewModel     { get; }

        /// <summary>
        /// SaveTo takes a mutable List supplied by the caller, whereas LoadFrom accepts any
        /// sequence of MinerData.
        /// </summary>
        void                  SaveTo         (List<MinerData>  miners);

        void                  LoadFrom       (IEnumerable<MinerData> miners);

        IEnumerable<IArtifact> Dig           (HtmlDocument document, string url);

        event Action<IMiner, IEnumerable<IArtifact>> OnArtifactFound;

        /// <summary>
        /// Returns the concrete Artifact type rather than IArtifact.
        /// </summary>
        Artifact                        CreateArtifact                              (string value);

        void                            AlertObserversArtifactsFound                (IEnumerable<IArtifact> artifacts);

        void                            LogEvent                                    (Exception e);

        event Action<Exception>         Log;
                                      
        void                            OnDigStart                                  ();

        void                            OnDigEnd                                    ();

        void                            SaveArtifacts                               (IEnumerable<IArtifact> artifacts);

        void                            SetupMiner                                  (EmailServerSettingsModel emailServerSettings, WebBandit.Models.Models.OutputSettings outputSettings);

        void                            InitialiseOutputDestination                 (OutputSettings outputSettings);

        string                          DestinationFile                             { get; set; }

        bool                            CanSaveToDestinationFile                    { get; set; }

        void                            PostToUrl                                   (IEnumerable<IArtifact> artifacts);

        bool                            CanPostToUrl                                { get; set; }

        void                            Clear                                       ();

        IEnumerable<IArtifact>          LoadArtifacts                               ();
    }
}
