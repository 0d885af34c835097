/*
 * Wraps SQL Server stored procedures for API keys, activation keys and payment transactions in one
 * repository class. Each method builds a Dapper parameter set from its arguments, opens a fresh
 * connection from the stored connection string, runs one named procedure, and disposes the
 * connection before returning. Lookups map the returned rows onto an entity, and writes run the
 * procedure without reading rows. Calls share no state beyond the connection string, so the order
 * of calls does not matter to this class.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using QuaviTro.WebBandit.Entities;
using Dapper;

namespace QuaviTro.WebBandit.Repository
{
    /// <summary>
    /// Holds only a connection string, so an instance carries no connection state from one call to
    /// the next.
    /// </summary>
    public class ActivationKeysRepository
    {
        /// <summary>
        /// Passed unchanged to each new SqlConnection and not checked here, so a bad value surfaces
        /// only when a method first creates or opens a connection.
        /// </summary>
        private readonly string _connectionString;

        public ActivationKeysRepository(string connectionString)
        {
            _connectionString = connectionString;
        }

        public ApiKey GetApiKey(string key)
        {
            var parameters = new DynamicParameters();
            // DbType.String sends the key as a Unicode string parameter named Key, which must
            // match the procedure's argument name.
            parameters.Add("Key", key, DbType.String);

            using (var connection = new SqlConnection(_connectionString))
            {
                // Dapper opens the closed connection for the call and closes it afterwards.
                // SingleOrDefault yields null when no row comes back and throws
                // InvalidOperationException when more than one does, so a duplicated key shows up
                // as an exception rather than as an arbitrary pick.
                return connection.Query<ApiKey>("usp_GetApiKey", parameters, commandType: CommandType.StoredProcedure).SingleOrDefault();
            }
        }

        public ActivationKey GetActivationKey(string name, Guid key)
        {
            var parameters = new DynamicParameters();
            parameters.Add("Name", name, DbType.String);
            // DbType.Guid sends the key as a uniqueidentifier. The procedure receives both the
            // name and the key, and how it combines them is decided there.
            parameters.Add("Key", key, DbType.Guid);

            using (var connection = new SqlConnection(_connectionString))
            {
                return connection.Query<ActivationKey>("usp_GetActivationKey", parameters, commandType: CommandType.StoredProcedure).SingleOrDefault();
            }
        }

        /// <summary>
        /// This overload looks up by numeric id through its own procedure, with the same rules:
        /// null for no row and an exception for several.
        /// </summary>
        public ActivationKey GetActivationKey(int id)
        {
            var parameters = new DynamicParameters();
            parameters.Add("Id", id, DbType.Int32);

            using (var connection = new SqlConnection(_connectionString))
            {
                return connection.Query<ActivationKey>("usp_GetActivationKeyById", parameters, commandType: CommandType.StoredProcedure).SingleOrDefault();
            }
        }

        /// <summary>
        /// Stores an active key under the given API key; activationKey is the stored key, or null
        /// (and the result false) when the procedure stores nothing.
        /// </summary>
        public bool IssueActivationKey(string apiKey, string email, DateTime issueDate, string name, Guid key, string transactionId, string referenceNumber, DateTime upgradeFrom, DateTime upgradeTo, out ActivationKey activationKey)
        {
            // Parameter names here, not the C# argument names, must line up with the procedure's
            // arguments.
            var parameters = new DynamicParameters();
            parameters.Add("ApiKey", apiKey, DbType.String);
            parameters.Add("Email", email, DbType.String);
            // DateTime2 keeps a DateTime's full range and precision. DbType.DateTime would round
            // fractional seconds and fail on a value such as DateTime.MinValue, which lies before
            // the year 1753.
            parameters.Add("IssueDate", issueDate, DbType.DateTime2);
            parameters.Add("Name", name, DbType.String);
            parameters.Add("Key", key, DbType.Guid);
            parameters.Add("TransactionId", transactionId, DbType.String);
            parameters.Add("ReferenceNumber", referenceNumber, DbType.String);
            parameters.Add("UpgradeFrom", upgradeFrom, DbType.DateTime2);
            parameters.Add("UpgradeTo", upgradeTo, DbType.DateTime2);

            using (var connection = new SqlConnection(_connectionString))
            {
                // The out value is assigned on every path that returns normally, taken directly
                // from the procedure's result.
                activationKey = connection.Query<ActivationKey>("usp_IssueActivationKey", parameters, commandType: CommandType.StoredProcedure).SingleOrDefault();
            }

            // Success is judged only by whether a row came back: zero rows gives null and false.
            // Errors from the connection or the procedure propagate as exceptions instead of
            // returning false.
            return activationKey != null;
        }

        public void DeactivateActivationKey(string transactionId)
        {
            var parameters = new DynamicParameters();
            parameters.Add("TransactionId", transactionId, DbType.String);

            using (var connection = new SqlConnection(_connectionString))
            {
                // The affected-row count that Execute returns is discarded, so a transaction id
                // matching no key ends the same way as one that matches.
                connection.Execute("usp_DeactivateActivationKey", parameters, commandType: CommandType.StoredProcedure);
            }
        }

        public ActivationKey GetLicenseForTransaction(string transactionId)
        {
            var parameters = new DynamicParameters();
            parameters.Add("TransactionId", transactionId, DbType.String);

            using (var connection = new SqlConnection(_connectionString))
            {
                // Returns null when no key is linked to the transaction id, and throws if the
                // procedure returns several rows.
                return connection.Query<ActivationKey>("usp_GetActivationByTransaction", parameters, commandType: CommandType.StoredProcedure).SingleOrDefault();
            }
        }

        /// <summary>
        /// Flattens a Transaction into 42 named parameters for one insert procedure; the entity is
        /// only read, never changed.
        /// </summary>
        public void SaveTransaction(Transaction transaction)
        {
            var parameters = new DynamicParameters();
            // Gross is sent under the name Amount, and later PaymentStatus goes out as Status.
            // Renaming a parameter here has to follow the procedure, not the property.
            parameters.Add("Amount", transaction.Gross, DbType.Decimal);
            parameters.Add("CurrencyCode",transaction.CurrencyCode, DbType.String);
            parameters.Add("Business",transaction.Business, DbType.String);
            parameters.Add("Status",transaction.PaymentStatus, DbType.String);
            parameters.Add("TransactionId", transaction.TransactionId, DbType.String);
            parameters.Add("ParentTransactionId",transaction.ParentTransactionId, DbType.String);
            parameters.Add("ProtectionEligibility", transaction.ProtectionEligibility, DbType.String);
            parameters.Add("AddressStatus",transaction.AddressStatus, DbType.String);
            parameters.Add("AddressConfirmed",transaction.AddressConfirmed, DbType.String);
            parameters.Add("PayerId",transaction.PayerId, DbType.String);
            parameters.Add("Tax",transaction.Tax, DbType.Decimal);
            // PaymentDate is sent as a string parameter rather than as a date type.
            parameters.Add("PaymentDate",transaction.PaymentDate, DbType.String);
            parameters.Add("Charset",transaction.Charset, DbType.String);
            parameters.Add("FirstName",transaction.FirstName, DbType.String);
            parameters.Add("LastName",transaction.LastName, DbType.String);
            parameters.Add("AddressName",transaction.AddressName, DbType.String);
            parameters.Add("AddressStreet",transaction.AddressStreet, DbType.String);
            parameters.Add("AddressCity",transaction.AddressCity, DbType.String);
            parameters.Add("AddressCounty",transaction.AddressCounty, DbType.String);
            parameters.Add("AddressCountry",transaction.AddressCountry, DbType.String);
            parameters.Add("AddressPostcode",transaction.AddressPostcode, DbType.String);
            parameters.Add("Fee",transaction.Fee, DbType.Decimal);
            parameters.Add("NotifyVersion",transaction.NotifyVersion, DbType.String);
            parameters.Add("ReasonCode",transaction.ReasonCode, DbType.String);
            parameters.Add("PayerStatus",transaction.PayerStatus, DbType.String);
            parameters.Add("Quantity",transaction.Quantity, DbType.Int32);
            parameters.Add("PayerEmail",transaction.PayerEmail, DbType.String);
            parameters.Add("PaymentType",transaction.PaymentType, DbType.String);
            parameters.Add("ReceiverEmail",transaction.ReceiverEmail, DbType.String);
            parameters.Add("PaymentFee",transaction.PaymentFee, DbType.Decimal);
            parameters.Add("ReceivedId",transaction.ReceivedId, DbType.String);
            parameters.Add("TransactionType",transaction.TransactionType, DbType.String);
            parameters.Add("ItemName",transaction.ItemName, DbType.String);
            parameters.Add("ItemNumber",transaction.ItemNumber, DbType.String);
            parameters.Add("ResidenceCountry",transaction.ResidenceCountry, DbType.String);
            parameters.Add("HandlingAmount",transaction.HandlingAmount, DbType.Decimal);
            parameters.Add("TransactionSubject",transaction.TransactionSubject, DbType.String);
            parameters.Add("PaymentGross",transaction.PaymentGross, DbType.Decimal);
            parameters.Add("Shipping",transaction.Shipping, DbType.Decimal);
            parameters.Add("IpnTrackId",transaction.IpnTrackId, DbType.String);
            parameters.Add("VerifySign",transaction.VerifySign, DbType.String);
            parameters.Add("Custom",transaction.Custom, DbType.String);

            using (var connection = new SqlConnection(_connectionString))
            {
                // The Execute result is ignored, so a failure reaches the caller only as an
                // exception.
                connection.Execute("usp_CreateTransaction", parameters, commandType: CommandType.StoredProcedure);
            }
        }

        public Transaction GetTransaction(string transactionId)
        {
            var parameters = new DynamicParameters();
            parameters.Add("TransactionId", transactionId, DbType.String);

            using (var connection = new SqlConnection(_connectionString))
            {
                // Dapper maps returned columns onto Transaction properties by name. Unmatched
                // columns are ignored, and properties without a column keep their default values.
                return connection.Query<Transaction>("usp_GetTransaction", parameters, commandType: CommandType.StoredProcedure).SingleOrDefault();
            }
        }
    }
}
