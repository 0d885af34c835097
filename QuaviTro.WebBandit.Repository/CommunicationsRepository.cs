/*
 * Stores a visitor enquiry through a stored procedure called with Dapper and returns the row that
 * procedure sends back, opening a new SQL Server connection per call from the connection string
 * kept at construction.
 */
using QuaviTro.WebBandit.Entities;
using Dapper;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace QuaviTro.WebBandit.Repository
{
    public class CommunicationsRepository
    {
        private readonly string _connectionString;

        public CommunicationsRepository(string connectionString)
        {
            _connectionString = connectionString;
        }

        public Enquiry RegisterEnquiry(Enquiry enquiry)
        {
            var parameters = new DynamicParameters();
            parameters.Add("Name", enquiry.Name, DbType.String);
            parameters.Add("Email", enquiry.Email, DbType.String);
            parameters.Add("Active", enquiry.Active, DbType.Boolean);

            using (var connection = new SqlConnection(_connectionString))
            {
                // The incoming enquiry is replaced by the returned row mapped to Enquiry, so the
                // caller gets null when the procedure returns no row, and more than one row
                // throws.
                enquiry = connection
                    .Query<Enquiry> (
                                        "usp_RegisterEnquiry",
                                        parameters, 
                                        commandType: System.Data.CommandType.StoredProcedure
                                    )
                    .SingleOrDefault();
            }

            return enquiry;
        }
    }
}
