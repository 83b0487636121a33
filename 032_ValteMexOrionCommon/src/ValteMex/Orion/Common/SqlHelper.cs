using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Creates commands and runs them against the Orion database, each on a connection of its own.
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>Queries that take longer than this are logged as long-running.</summary>
        public static readonly TimeSpan LongRunningQueryTime = TimeSpan.FromSeconds(30);

        /// <summary>Raised after each command run here, with its text, parameters and time (a profiler listens).</summary>
        public static event EventHandler<SqlExecutedEventArgs> SqlExecuted;

        private static T Run<T>(SqlCommand command, Func<T> run)
        {
            var handler = SqlExecuted;
            if (handler == null)
                return run();
            var watch = Stopwatch.StartNew();
            T result = run();
            string parameters = string.Join(", ", command.Parameters.Cast<SqlParameter>().Select(p => p.ParameterName + "=" + p.Value));
            handler(null, new SqlExecutedEventArgs(command.CommandText, parameters, watch.Elapsed));
            return result;
        }

        public static SqlCommand GetTextCommand(string commandText)
        {
            return new SqlCommand(commandText) { CommandType = CommandType.Text };
        }

        public static SqlCommand GetStoredProcCommand(string procedureName)
        {
            return new SqlCommand(procedureName) { CommandType = CommandType.StoredProcedure };
        }

        /// <summary>
        /// Runs the command and returns its reader (a <see cref="SqlDataReader"/>); closing the reader closes
        /// the connection.
        /// </summary>
        public static IDataReader ExecuteReader(SqlCommand command)
        {
            var connection = DatabaseFunctions.OpenNewDatabaseConnection();
            try
            {
                command.Connection = connection;
                return Run(command, () => command.ExecuteReader(CommandBehavior.CloseConnection));
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Runs the text as a command and returns its reader; closing the reader closes the connection.
        /// </summary>
        public static IDataReader ExecuteReader(string commandText)
        {
            return ExecuteReader(GetTextCommand(commandText));
        }

        public static object ExecuteScalar(SqlCommand command)
        {
            using (var connection = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                command.Connection = connection;
                return Run(command, command.ExecuteScalar);
            }
        }

        public static int ExecuteNonQuery(SqlCommand command)
        {
            using (var connection = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                command.Connection = connection;
                return Run(command, command.ExecuteNonQuery);
            }
        }

        public static int ExecuteNonQuery(string commandText)
        {
            using (var command = GetTextCommand(commandText))
                return ExecuteNonQuery(command);
        }

        public static DataTable ExecuteDataTable(SqlCommand command)
        {
            return ExecuteDataTable(command, new DataTable());
        }

        /// <summary>Adds the command's rows to the given table (merged by its primary key, if it has one) and returns it.</summary>
        public static DataTable ExecuteDataTable(SqlCommand command, DataTable table)
        {
            using (var reader = ExecuteReader(command))
                table.Load(reader);
            return table;
        }

        /// <summary>Runs the command on the caller's open connection, in the transaction when one is given; the connection stays open.</summary>
        public static IDataReader ExecuteReader(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
        {
            command.Connection = connection;
            command.Transaction = transaction;
            return Run(command, command.ExecuteReader);
        }

        /// <summary>Runs the command on the caller's open connection.</summary>
        public static object ExecuteScalar(SqlCommand command, SqlConnection connection)
        {
            return ExecuteScalar(command, connection, null);
        }

        /// <summary>Runs the command on the caller's open connection, in the transaction when one is given.</summary>
        public static object ExecuteScalar(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
        {
            command.Connection = connection;
            command.Transaction = transaction;
            return Run(command, command.ExecuteScalar);
        }

        /// <summary>Runs the command on the caller's open connection.</summary>
        public static int ExecuteNonQuery(SqlCommand command, SqlConnection connection)
        {
            return ExecuteNonQuery(command, connection, null);
        }

        /// <summary>Runs the command on the caller's open connection, in the transaction when one is given.</summary>
        public static int ExecuteNonQuery(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
        {
            command.Connection = connection;
            command.Transaction = transaction;
            return Run(command, command.ExecuteNonQuery);
        }

        /// <summary>True when the query returns at least one row.</summary>
        public static bool ExecuteExistsParams(string commandText, params SqlParameter[] parameters)
        {
            using (var command = GetTextCommand(commandText))
            {
                command.Parameters.AddRange(parameters);
                using (var reader = ExecuteReader(command))
                    return reader.Read();
            }
        }
    }
}
