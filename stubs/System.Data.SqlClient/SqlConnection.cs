// Stand-in for SQL Server's SqlConnection, which cannot be had here: every call is handed on to Npgsql and so to PostgreSQL.
using System.Data.Common;
using Npgsql;

namespace System.Data.SqlClient
{
    /// <summary>
    /// A connection to PostgreSQL under SQL Server's name. The connection string is Npgsql's
    /// (Server=...;Database=...;User ID=...;Password=...).
    /// </summary>
    public class SqlConnection : DbConnection
    {
        private readonly NpgsqlConnection _connection;

        public SqlConnection(string connectionString)
        {
            _connection = new NpgsqlConnection(connectionString);
        }

        public override string ConnectionString
        {
            get { return _connection.ConnectionString; }
            set { _connection.ConnectionString = value; }
        }

        public override string Database => _connection.Database;

        public override string DataSource => _connection.DataSource;

        public override string ServerVersion => _connection.ServerVersion;

        public override ConnectionState State => _connection.State;

        public override void ChangeDatabase(string databaseName) => _connection.ChangeDatabase(databaseName);

        public override void Open() => _connection.Open();

        public override void Close() => _connection.Close();

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => _connection.BeginTransaction(isolationLevel);

        protected override DbCommand CreateDbCommand() => new SqlCommand { Connection = _connection };

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _connection.Dispose();
            base.Dispose(disposing);
        }
    }
}
