/*
 * Exercises the server-side managers on top of the repositories against PostgreSQL.
 * LicenseDistributor issues, validates and deactivates licences and records transactions.
 * PingManager and CommunicationsManager register pings and enquiries, and VersionManager reports
 * the current version, its notes and whether it is new. Test rows are inserted with Dapper through
 * Execute, and the future-dated version row is deleted in a finally block.
 */
using System;
using System.Configuration;
using Dapper;
using Npgsql;
using QuaviTro.WebBandit.Domain.Context.Activity;
using QuaviTro.WebBandit.Domain.Context.Communication;
using QuaviTro.WebBandit.Domain.Context.Connection;
using QuaviTro.WebBandit.Domain.Context.License.Distribution;
using QuaviTro.WebBandit.Domain.Context.Version;
using QuaviTro.WebBandit.Entities;
using QuaviTro.WebBandit.Repository;
using Xunit;

namespace QuaviTro.WebBandit.Tests
{
    /// <summary>
    /// The classes the maker's web service calls, against PostgreSQL (tests/db-setup.sh).
    /// </summary>
    [Collection("Database")]
    public class ServerSideTests
    {
        /// <summary>
        /// Taken from ConnectionStringManager rather than read from the config section directly.
        /// </summary>
        private static readonly string ConnectionString = new ConnectionStringManager().GetWebMinerConnectionString();

        private readonly ActivationKeysRepository _keys = new ActivationKeysRepository(ConnectionString);
        /// <summary>
        /// The same VersionManager is handed to LicenseDistributor, whose validation outside a
        /// licence's window depends on the current version.
        /// </summary>
        private readonly VersionManager _versions = new VersionManager(new VersionRepository(ConnectionString));

        /// <summary>
        /// Callers add RETURNING Id themselves when they need the new key. The api key insert and
        /// the delete run only for their effect.
        /// </summary>
        private static int Execute(string sql, object values)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                return connection.ExecuteScalar<int>(sql, values);
            }
        }

        /// <summary>
        /// Passing false gives a key that exists but cannot issue licences, as the first
        /// IssueLicense assertion shows.
        /// </summary>
        private static string NewApiKey(bool active = true)
        {
            var key = Guid.NewGuid().ToString();
            Execute("INSERT INTO ApiKey (Key, Username, Active) VALUES (@key, 'service', @active)", new { key, active });
            return key;
        }

        [Fact]
        public void LicenseDistributor_IssuesValidatesDeactivatesAndRecords()
        {
            var distributor = new LicenseDistributor(_keys, _versions);
            var apiKey = NewApiKey();
            var key = Guid.NewGuid();
            // The three-character prefix plus 17 hex digits makes a 20-character id that is unique
            // to this run.
            var transactionId = "tx-" + key.ToString("N").Substring(0, 17);

            Assert.False(distributor.IssueLicense("Ann", "ann@example.com", NewApiKey(false), DateTime.Today, Guid.NewGuid(), "T0", null, DateTime.Today, DateTime.Today, out _));
            Assert.True(distributor.IssueLicense("Ann", "ann@example.com", apiKey, DateTime.Today, key, transactionId, "R1", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), out var issued));
            Assert.Equal(key, issued.Key);

            Assert.True(distributor.ValidateLicense(apiKey, "Ann", key, out var purchase));
            Assert.Equal("Ann", purchase.Buyer);
            Assert.False(distributor.ValidateLicense(Guid.NewGuid().ToString(), "Ann", key, out _));
            Assert.True(distributor.TransactionAlreadyProcessed(transactionId));
            // The processed check ignores case: the upper-cased id still matches.
            Assert.True(distributor.TransactionAlreadyProcessed(transactionId.ToUpperInvariant()));
            Assert.False(distributor.TransactionAlreadyProcessed("unknown"));

            distributor.DeactivateLicense(transactionId);
            // After deactivation, validation fails and the out purchase is null.
            Assert.False(distributor.ValidateLicense(apiKey, "Ann", key, out purchase));
            Assert.Null(purchase);

            var paymentId = Guid.NewGuid().ToString("N").Substring(0, 20);
            distributor.RecordTransaction(new Transaction { TransactionId = paymentId, Business = "shop", Gross = 10m });
            Assert.Equal(10m, _keys.GetTransaction(paymentId).Gross);
        }

        [Fact]
        public void LicenseDistributor_OutsideTheUpgradeWindow_ValidatesOnlyWhileTheCurrentVersionWasReleasedInIt()
        {
            var distributor = new LicenseDistributor(_keys, _versions);
            var apiKey = NewApiKey();
            var inWindow = Guid.NewGuid();
            var pastWindow = Guid.NewGuid();
            // Both windows lie outside today. The first runs from tomorrow for one day; the second
            // runs from nine days ago to eight days ago.
            var from = DateTime.Now.AddDays(1);
            distributor.IssueLicense("Ann", "ann@example.com", apiKey, DateTime.Today, inWindow, "W1", null, from, from.AddDays(1), out _);
            distributor.IssueLicense("Ann", "ann@example.com", apiKey, DateTime.Today, pastWindow, "W2", null, from.AddDays(-10), from.AddDays(-9), out _);

            // The latest version, released inside the first key's window.
            var versionId = Execute("INSERT INTO Version (Major, Minor, BuildCounter, Revision, Created) VALUES (9, 9, 0, 0, @created) RETURNING Id", new { created = from.AddHours(12) });
            try
            {
                // A version released twelve hours into the first window makes that key valid. No
                // current release falls in the second window.
                Assert.True(distributor.ValidateLicense(apiKey, "Ann", inWindow, out _));
                Assert.False(distributor.ValidateLicense(apiKey, "Ann", pastWindow, out _));
            }
            finally
            {
                // Removed afterwards so this future-dated version does not stay the current one
                // for other tests.
                Execute("DELETE FROM Version WHERE Id = @versionId", new { versionId });
            }
        }

        [Fact]
        public void PingAndEnquiry_AreRegisteredForAKnownApiKeyOnly()
        {
            var pings = new PingManager(new PingRepository(ConnectionString), _keys);
            Assert.True(pings.RegisterPing(NewApiKey(), new WebMinerPing { LicenseKey = Guid.NewGuid().ToString(), IpV4Address = "127.0.0.1" }));
            Assert.False(pings.RegisterPing(Guid.NewGuid().ToString(), new WebMinerPing { LicenseKey = Guid.NewGuid().ToString(), IpV4Address = "127.0.0.1" }));

            var enquiry = new CommunicationsManager(new CommunicationsRepository(ConnectionString)).RegisterEnquiry("Ann", "ann@example.com", true);
            Assert.True(enquiry.Id > 0);
            Assert.Equal("Ann", enquiry.Name);
        }

        [Fact]
        public void VersionManager_LatestVersionItsReleaseNotes_AndNewStatusForSixtyDays()
        {
            // Inserted now, so it is both the current version and new; its notes row is linked to
            // it by VersionId.
            var versionId = Execute("INSERT INTO Version (Major, Minor, BuildCounter, Revision, Created) VALUES (3, 0, 0, 0, @created) RETURNING Id", new { created = DateTime.Now });
            Execute("INSERT INTO ReleaseNotes (VersionId, TextDocumentUrl) VALUES (@versionId, 'notes-3.txt') RETURNING Id", new { versionId });

            var current = _versions.GetCurrentVersion();
            Assert.Equal(versionId, current.Id);
            Assert.Equal("notes-3.txt", _versions.GetReleaseNotes(current).TextDocumentUrl);
            Assert.True(_versions.HasNewStatus(current));
            // 59 days old still counts as new and 61 days does not, which brackets a sixty-day
            // limit without touching its exact edge.
            Assert.True(_versions.HasNewStatus(new Entities.Version { Created = DateTime.Now.AddDays(-59) }));
            Assert.False(_versions.HasNewStatus(new Entities.Version { Created = DateTime.Now.AddDays(-61) }));
        }
    }
}
