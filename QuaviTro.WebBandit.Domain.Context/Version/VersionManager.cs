/*
 * Answers version, download and release-note queries by passing each call straight to the injected
 * VersionRepository. It adds two local computations: the executing assembly's version and whether
 * a release counts as new.
 */
using System;
using System.Reflection;
using QuaviTro.WebBandit.Entities;
using QuaviTro.WebBandit.Repository;

namespace QuaviTro.WebBandit.Domain.Context.Version {
    public class VersionManager {
        
        #region Fields
        
        private readonly VersionRepository _repository;
        
        #endregion

        #region Constructor
        
        public VersionManager( VersionRepository repository ) {
            _repository = repository;
        }
        
        #endregion

        #region Methods

        public Entities.Version GetCurrentVersion() {
            return _repository.GetLatestVersion();
        }

        public Entities.Version[] GetVersionsReleased( DateTime from, DateTime to ) {
            return _repository.GetVersionsReleased( from, to );
        }

        /// <summary>
        /// Static and independent of the repository, it reads the version of the assembly
        /// containing this code at run time.
        /// </summary>
        public static System.Version GetAssemblyVersion() {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        public Downloads GetLatestDownloads() {
            return _repository.GetLatestDownloads();
        }

        public ReleaseNotes GetReleaseNotes(Entities.Version version) {
            return _repository.GetReleaseNotes( version );
        }

        public int GetLastWeekDownloads() {
            return _repository.GetLastWeekDownloads();
        }

        public DownloadEntry RegisterDownload( Entities.Version version, bool is32Bit, string ipV4Address ) {
            return _repository.RegisterDownload( version, is32Bit, ipV4Address );
        }

        public bool HasNewStatus( Entities.Version version ) {
            // The comparison is strict and uses local time. A version created 59 days ago is new;
            // one created exactly 60 days ago is not.
            return version.Created > DateTime.Now.Subtract( TimeSpan.FromDays( 60 ) );
        }
        
        #endregion
    }
}
