/*
 * Records a license-key ping together with the caller's IPv4 address by executing a stored
 * procedure, opening and disposing a fresh connection on every call and returning nothing.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace QuaviTro.WebBandit.Repository
{
    public class PingRepository
    {
        private readonly string _connectionString;

        public PingRepository(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void RegisterPing(string licenseKey, string ipV4Address)
        {
            var parameters = new DynamicParameters();
            // A null key is replaced by Guid.Empty; a non-null key must parse as a GUID or the
            // Guid constructor throws before any connection is opened.
            parameters.Add("LicenseKey", licenseKey != null ? new Guid(licenseKey) : Guid.Empty, DbType.Guid, ParameterDirection.Input);
            parameters.Add("IPv4Address", ipV4Address, DbType.String, ParameterDirection.Input);

            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Execute(
                    "usp_RegisterPing",
                    parameters,
                    commandType:System.Data.CommandType.StoredProcedure
                );
            }
        }
    }
}
