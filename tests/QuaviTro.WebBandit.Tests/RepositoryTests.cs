/*
 * Exercises the activation key, version, ping and enquiry repositories against a live PostgreSQL
 * database. Rows that the repositories read are inserted directly with Dapper, using fresh GUIDs
 * for keys and transaction ids so the tests do not collide. xUnit runs this class serially with
 * the other classes in the Database collection.
 */
using System;
using System.Configuration;
using Dapper;
using Npgsql;
using QuaviTro.WebBandit.Entities;
using QuaviTro.WebBandit.Repository;
using Xunit;

namespace QuaviTro.WebBandit.Tests
{
    /// <summary>
    /// The repository against PostgreSQL, loaded by tests/db-setup.sh; every test adds rows of its own.
    /// </summary>
    [Collection("Database")]
    public class RepositoryTests
    {
        /// <summary>
        /// Read from the test assembly's config file and used by every repository and seeding
        /// connection.
        /// </summary>
        private static readonly string ConnectionString = ConfigurationManager.ConnectionStrings["WebMiner"].ConnectionString;

        private readonly ActivationKeysRepository _keys = new ActivationKeysRepository(ConnectionString);
        private readonly VersionRepository _versions = new VersionRepository(ConnectionString);

        /// <summary>
        /// Appends RETURNING Id and reads the new row's key as a scalar. The sql must therefore be
        /// a single INSERT into a table that has an Id column.
        /// </summary>
        private static int Seed(string sql, object values)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                return connection.ExecuteScalar<int>(sql + " RETURNING Id", values);
            }
        }

        private static string NewApiKey()
        {
            var key = Guid.NewGuid().ToString();
            // Issuing an activation key needs a stored api key. With an unknown one nothing is
            // stored.
            Seed("INSERT INTO ApiKey (Key, Username, Active) VALUES (@key, 'tester', true)", new { key });
            return key;
        }

        [Fact]
        public void GetApiKey_FindsAStoredKeyAndNoUnknownOne()
        {
            var key = NewApiKey();

            Assert.Equal(key, _keys.GetApiKey(key).Key);
            Assert.Null(_keys.GetApiKey(Guid.NewGuid().ToString()));
        }

        [Fact]
        public void IssuedActivationKey_IsFoundByNameAndKeyByIdAndByTransaction_ThenDeactivated()
        {
            var key = Guid.NewGuid();
            // The first 20 hex digits of the key's N format, which has no dashes, so the id is
            // unique to this test.
            var transactionId = key.ToString("N").Substring(0, 20);

            // The stored row comes back through the out parameter, and its Id is what each lookup
            // below must return.
            Assert.True(_keys.IssueActivationKey(NewApiKey(), "ann@example.com", DateTime.Today, "Ann", key, transactionId, "R1", DateTime.MinValue, DateTime.Today.AddYears(1), out var issued));
            Assert.True(issued.Active);
            Assert.Equal(issued.Id, _keys.GetActivationKey("Ann", key).Id);
            // The lookup by name and key needs both to match: the same key under another name
            // finds nothing.
            Assert.Null(_keys.GetActivationKey("Bob", key));
            Assert.Equal(key, _keys.GetActivationKey(issued.Id).Key);
            Assert.Equal(issued.Id, _keys.GetLicenseForTransaction(transactionId).Id);

            // Deactivation goes by transaction id and keeps the row, which is still read back by
            // Id with Active false.
            _keys.DeactivateActivationKey(transactionId);
            Assert.False(_keys.GetActivationKey(issued.Id).Active);
        }

        [Fact]
        public void IssueActivationKey_UnknownApiKey_StoresNothing()
        {
            Assert.False(_keys.IssueActivationKey(Guid.NewGuid().ToString(), "ann@example.com", DateTime.Today, "Ann", Guid.NewGuid(), "T1", null, DateTime.Today, DateTime.Today, out var issued));
            Assert.Null(issued);
        }

        [Fact]
        public void SavedTransaction_ReadsBack()
        {
            var transactionId = Guid.NewGuid().ToString("N").Substring(0, 20);
            // Tax is not set here and reads back as null.
            _keys.SaveTransaction(new Transaction { TransactionId = transactionId, Business = "shop", Gross = 12.50m, PaymentStatus = "Completed" });

            var transaction = _keys.GetTransaction(transactionId);
            Assert.Equal(12.50m, transaction.Gross);
            Assert.Equal("Completed", transaction.PaymentStatus);
            Assert.Null(transaction.Tax);
        }

        [Fact]
        public void PingAndEnquiry_AreRecorded()
        {
            var licenseKey = Guid.NewGuid();
            new PingRepository(ConnectionString).RegisterPing(licenseKey.ToString(), "10.0.0.1");
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                // Read with a direct query on PingEntry, by the licence key the ping was
                // registered under.
                Assert.Equal("10.0.0.1", connection.ExecuteScalar<string>("SELECT IpV4Address FROM PingEntry WHERE LicenseKey = @licenseKey", new { licenseKey }));
            }

            var enquiry = new CommunicationsRepository(ConnectionString).RegisterEnquiry(new Enquiry { Name = "Ann", Email = "ann@example.com", Active = true });
            Assert.True(enquiry.Id > 0);
            Assert.Equal("ann@example.com", enquiry.Email);
        }

        [Fact]
        public void LatestVersion_ItsDownloadsAndReleaseNotes()
        {
            var created = DateTime.Now;
            // Seeded in this order because the downloads and release notes rows refer to the
            // version by VersionId.
            var versionId = Seed("INSERT INTO Version (Major, Minor, BuildCounter, Revision, Created) VALUES (2, 1, 300, 4, @created)", new { created });
            var downloadsId = Seed("INSERT INTO Downloads (VersionId, X86DownloadUrl, X64DownloadUrl) VALUES (@versionId, 'x86.exe', 'x64.exe')", new { versionId });
            var notesId = Seed("INSERT INTO ReleaseNotes (VersionId, TextDocumentUrl) VALUES (@versionId, 'notes.txt')", new { versionId });

            var latest = _versions.GetLatestVersion();
            Assert.Equal(versionId, latest.Id);
            // ToString joins Major, Minor, BuildCounter and Revision with dots.
            Assert.Equal("2.1.300.4", latest.ToString());
            // Compared within a millisecond, because PostgreSQL keeps microseconds while DateTime
            // ticks are 100 nanoseconds.
            Assert.Equal(created, latest.Created, TimeSpan.FromMilliseconds(1));
            Assert.Contains(_versions.GetVersionsReleased(created.AddMinutes(-1), created.AddMinutes(1)), v => v.Id == versionId);
            // A window that holds no rows gives an empty sequence, not null.
            Assert.Empty(_versions.GetVersionsReleased(new DateTime(2000, 1, 1), new DateTime(2000, 1, 2)));

            var downloads = _versions.GetLatestDownloads();
            Assert.Equal(downloadsId, downloads.Id);
            Assert.Equal("x64.exe", downloads.X64DownloadUrl);
            Assert.Equal(versionId, downloads.Version.Id);

            var notes = _versions.GetReleaseNotes(latest);
            Assert.Equal(notesId, notes.Id);
            Assert.Equal("notes.txt", notes.TextDocumentUrl);
            Assert.Equal(versionId, notes.Version.Id);

            // Read before registering, so the check counts one more download whatever other tests
            // have recorded.
            var lastWeek = _versions.GetLastWeekDownloads();
            Assert.True(_versions.RegisterDownload(latest, true, "10.0.0.1").Is32Bit);
            Assert.Equal(lastWeek + 1, _versions.GetLastWeekDownloads());
            // The total is 1 because this downloads row is new and the download was registered as
            // 32-bit.
            Assert.Equal(1, _versions.GetLatestDownloads().X86DownloadTotal);
        }
    }
}
