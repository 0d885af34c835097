/*
 * Reads release versions, download records and release notes, and records downloads, each call
 * using its own short-lived SQL Server connection built from the connection string given at
 * construction. The methods run stored procedures or scalar SQL through Dapper and map the rows to
 * entity types. Two multi-mapping queries split each row at the Id column to attach a Version to
 * its parent object. Single-row reads return null when no row comes back and throw when more than
 * one does.
 */
using QuaviTro.WebBandit.Entities;
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Version = QuaviTro.WebBandit.Entities.Version;

namespace QuaviTro.WebBandit.Repository
{
    public class VersionRepository
    {
        private readonly string _connectionString;

        public VersionRepository(string connectionString)
        {
            _connectionString = connectionString;
        }

        public Version GetLatestVersion()
        {
            Entities.Version version;

            using (var connection = new SqlConnection(_connectionString))
            {
                version = connection.Query<Version>("usp_GetLatestVersion", commandType: System.Data.CommandType.StoredProcedure).SingleOrDefault();
            }

            return version;
        }

        public Version[] GetVersionsReleased(DateTime from, DateTime to)
        {
            var parameters = new DynamicParameters();
            // Both bounds are sent as DateTime2; ToArray below yields an empty array, not null,
            // when no versions fall in the range.
            parameters.Add("DateFrom", from, DbType.DateTime2, ParameterDirection.Input);
            parameters.Add("DateTo", to, DbType.DateTime2, ParameterDirection.Input);

            Version[] versions;

            using (var connection = new SqlConnection(_connectionString))
            {
                versions = connection.Query<Version>("usp_GetVersionsReleased", parameters, commandType: System.Data.CommandType.StoredProcedure).ToArray();
            }

            return versions;
        }

        public Downloads GetLatestDownloads()
        {
            Downloads downloads;

            using (var connection = new SqlConnection(_connectionString))
            {
                // Dapper splits each row at a column named Id, filling Downloads from the columns
                // before it and Version from the rest, and the lambda links them; the true
                // argument buffers the results, and the nulls leave parameters, transaction and
                // timeout at their defaults.
                downloads = connection.Query<Downloads, Version, Downloads>(
                    "usp_GetLatestDownloads",
                    (d, v) => { d.Version = v; return d; },
                    null,
                    null,
                    true,
                    "Id",
                    null,
                    System.Data.CommandType.StoredProcedure
                ).SingleOrDefault();
            }

            return downloads;
        }

        public ReleaseNotes GetReleaseNotes(Version version)
        {
            var parameters = new DynamicParameters();
            // Only version.Id is sent, so version must not be null.
            parameters.Add("VersionId", version.Id, DbType.Int32, ParameterDirection.Input);

            ReleaseNotes releaseNotes;

            using (var connection = new SqlConnection(_connectionString))
            {
                releaseNotes = connection.Query<ReleaseNotes, Version, ReleaseNotes>(
                    "usp_GetReleaseNotes",
                    (r, v) => { r.Version = v; return r; },
                    parameters,
                    null,
                    true,
                    "Id",
                    null,
                    System.Data.CommandType.StoredProcedure
                ).SingleOrDefault();
            }

            return releaseNotes;

        }

        public int GetLastWeekDownloads()
        {
            int downloads;

            using (var connection = new SqlConnection(_connectionString))
            {
                // ISNULL turns a null from the function into 0, so the (int) unboxing never meets
                // DBNull; the cast still requires the function to return an int, or it throws
                // InvalidCastException.
                downloads = (int)connection.ExecuteScalar("SELECT ISNULL(dbo.fnGetLastWeekDownloads(), 0) As Downloads");
            }

            return downloads;
        }

        public DownloadEntry RegisterDownload(Entities.Version version, bool is32Bit, string ipV4Address)
        {
            var parameters = new DynamicParameters();
            parameters.Add("Is32Bit", is32Bit, DbType.Boolean, ParameterDirection.Input);
            parameters.Add("VersionId", version.Id, DbType.Int32, ParameterDirection.Input);
            parameters.Add("IPv4Address", ipV4Address, DbType.String, ParameterDirection.Input);

            DownloadEntry downloadEntry;

            using (var connection = new SqlConnection(_connectionString))
            {
                // Null when the procedure returns no row; like the other writes, version must not
                // be null because its Id is read first.
                downloadEntry = connection.Query<DownloadEntry>("usp_RegisterDownload", parameters, commandType: System.Data.CommandType.StoredProcedure).SingleOrDefault();
            }

            return downloadEntry;
        }
    }
}
