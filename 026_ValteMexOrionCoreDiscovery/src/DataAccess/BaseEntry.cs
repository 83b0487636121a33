/*
 * Shared static SQL helpers for derived data entries. They turn a command text and its parameters
 * into a SQL text command, run it through SqlHelper, and return a table, a scalar or an
 * affected-row count. Each helper checks the command text and every parameter before building the
 * command, and disposes the command when the call ends. The scalar and non-query helpers choose
 * between running with no connection, on a given connection, or on a connection inside a
 * transaction. Derived classes must also implement UpdateData to fill themselves from one DataRow.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	/// <summary>
	/// Provides manager classes for a bunch of underlying data
	/// </summary>
	[Obsolete("Should be removedduring old discovery cleanup")]
	public abstract class BaseEntry
	{
		#region Data Access Helpers

		/// <summary>
		/// Derived entries implement this to load their own state from a single result row.
		/// </summary>
		protected abstract void UpdateData(DataRow dbData);

		#region Base ExecuteQuery Method

		/// <summary>
		/// Returns null rather than an empty table when no rows come back, so callers must test for
		/// null instead of checking Rows.Count.
		/// </summary>
		protected static DataTable ExecuteDataTable(string command, params SqlParameter[] args)
		{
			if (string.IsNullOrEmpty(command))
			{
				throw new ArgumentNullException("command");
			}

			// Every parameter is checked before the command exists, so one null parameter fails
			// the call and nothing is executed.
			foreach (var arg in args)
			{
				if (arg == null)
				{
					throw new ArgumentNullException("arg");
				}
			}

			DataTable dTable = null;

			using(SqlCommand cmd = SqlHelper.GetTextCommand(command))
			{
				foreach (var arg in args)
				{
					cmd.Parameters.Add(arg);
				}

				dTable = SqlHelper.ExecuteDataTable(cmd);
			}

			// A query that matches zero rows ends here and yields null, the same result as
			// SqlHelper returning no table at all.
			if (dTable == null || dTable.Rows.Count == 0)
			{
				return null;
			}

			return dTable;
		}

		#endregion

		#region Execute Scalar Method

		protected static object ExecuteScalar(string command, params SqlParameter[] args)
		{
			// Passing null for both connection and transaction selects the SqlHelper overload that
			// takes only the command.
			return ExecuteScalar(null, null, command, args);
		}

	    protected static object ExecuteScalar(SqlConnection sqlConnection, SqlTransaction sqlTransaction, string command, params SqlParameter[] args)
		{
			if (string.IsNullOrEmpty(command))
			{
				throw new ArgumentNullException("command");
			}
			// A transaction without its connection is rejected, but a connection without a
			// transaction is allowed.
			if ((sqlConnection == null) && (sqlTransaction != null))
			{
				throw new ArgumentNullException("sqlConnection");
			}

			foreach (var arg in args)
			{
				if (arg == null)
				{
					throw new ArgumentNullException("arg");
				}
			}

		    using (SqlCommand cmd = SqlHelper.GetTextCommand(command))
		    {
		        foreach (var arg in args)
		        {
		            cmd.Parameters.Add(arg);
		        }

		        // There are three cases: neither given, connection only, or connection plus
		        // transaction.
		        if ((sqlTransaction == null) && (sqlConnection == null))
		        {
		            return SqlHelper.ExecuteScalar(cmd);
		        }
                else if (sqlTransaction == null)
                {
                    return SqlHelper.ExecuteScalar(cmd, sqlConnection);
                }
                else
				{
					return SqlHelper.ExecuteScalar(cmd, sqlConnection, sqlTransaction);
				}
		    }
		}

		#endregion

		#region Execute Non Query Method

		protected static int ExecuteNonQuery(string command, params SqlParameter[] args)
		{
			// Passing null for both connection and transaction selects the SqlHelper overload that
			// takes only the command.
			return ExecuteNonQuery(null, null, command, args);
		}

		protected static int ExecuteNonQuery(SqlConnection sqlConnection, SqlTransaction sqlTransaction, string command, params SqlParameter[] args)
		{
			if (string.IsNullOrEmpty(command))
			{
				throw new ArgumentNullException("command");
			}

			// The same rule as for scalars applies: a transaction must come with its connection.
			if ((sqlConnection == null) && (sqlTransaction != null))
			{
				throw new ArgumentNullException("sqlConnection");
			}

			foreach (var arg in args)
			{
				if (arg == null)
				{
					throw new ArgumentNullException("arg");
				}
			}

		    using (SqlCommand cmd = SqlHelper.GetTextCommand(command))
		    {
		        foreach (var arg in args)
		        {
		            cmd.Parameters.Add(arg);
		        }

		        if ((sqlTransaction == null) && (sqlConnection == null))
		        {
		            return SqlHelper.ExecuteNonQuery(cmd);
		        }
                else if (sqlTransaction == null)
                {
                    return SqlHelper.ExecuteNonQuery(cmd, sqlConnection);
                }
                else
				{
					return SqlHelper.ExecuteNonQuery(cmd, sqlConnection, sqlTransaction);
				}
		    }
		}

		#endregion

		#endregion
	}
}
