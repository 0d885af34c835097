// Stand-in for SQL Server's SqlCommand, which cannot be had here: an Npgsql command that runs a stored procedure as a PostgreSQL function.
using System.Data.Common;
using System.Linq;
using Npgsql;

namespace System.Data.SqlClient
{
    /// <summary>
    /// A command of type StoredProcedure runs SELECT * FROM the function of the same name, with the
    /// parameters bound by name as written ("Key" => @Key); any other command runs as it is.
    /// </summary>
    internal class SqlCommand : NpgsqlCommand
    {
        public override int ExecuteNonQuery()
        {
            ToFunctionCall();
            return base.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            ToFunctionCall();
            return base.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            ToFunctionCall();
            return base.ExecuteDbDataReader(behavior);
        }

        private void ToFunctionCall()
        {
            if (CommandType != CommandType.StoredProcedure)
                return;
            var arguments = Parameters.Select(p => $"\"{p.ParameterName}\" => @{p.ParameterName}");
            CommandText = $"SELECT * FROM {CommandText}({string.Join(", ", arguments)})";
            CommandType = CommandType.Text;
        }
    }
}
