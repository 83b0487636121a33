/*
 * Reads and changes rows of the Accounts table for an account management view. It serves paged
 * lists of individual accounts and of group accounts, deletes accounts, and reorders group
 * priorities. The list queries accept a sort column and direction only after checking them against
 * a fixed set, count the total with a separate query, and page by skipping reader rows. Group
 * deletion and priority swaps run in one SQL transaction on a connection from DatabaseFunctions.
 * After a swap commits, members of the affected groups are looked up and an account-modification
 * indication is reported for each through the information service. The listing, deletion and move
 * methods catch and log exceptions and return a fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using ValteMex.Common.Utility;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Web.DAL
{
	public class AccountManagementDAL
	{
		public AccountManagementDAL()
		{
			
		}

		/// <summary>
		/// Runs a parameterized existence query for the given ID. False comes back both when no row
		/// matches and when the lookup throws (the exception is logged), so callers cannot tell the
		/// two apart.
		/// </summary>
		public static bool AccountExists(string accountId)
		{
			bool exists;

			try
			{
				SqlParameter accParam = new SqlParameter("@accountId", accountId);
				exists = SqlHelper.ExecuteExistsParams(
						"SELECT AccountId FROM Accounts WHERE AccountId=@accountId",
						new[] { accParam });

				return exists;
			}
			catch (Exception ex)
			{
				string msg = string.Format("Caught exception while attempting to determine if AccountId '{0}' exists.", accountId);
				myLog.Error(msg, ex);
				return false;
			}
		}

		/// <summary>
		/// Returns the highest GroupPriority across all rows of Accounts, whatever their type. It
		/// returns -1 only if the reader yields no row at all, and 10000 after any exception.
		/// </summary>
		public int GetMaxGroupPriority()
		{
			try
			{
				using (SqlCommand myCommand = SqlHelper.GetTextCommand("SELECT MAX(GroupPriority) AS GroupPriorityMax FROM Accounts"))
				using (IDataReader reader = SqlHelper.ExecuteReader(myCommand))
				{
					while (reader.Read())
					{
						// A DBNull maximum (no accounts) is taken as 0, so an empty table also gives 0.
						int priority = reader["GroupPriorityMax"] is DBNull ? 0 : Convert.ToInt32(reader["GroupPriorityMax"]);
						// Negative maximums are clamped to 0, and the return inside the loop means
						// only the first row is read.
						return priority <= 0 ? 0 : priority;
					}
				}

				return -1;
			}
			catch (Exception ex)
			{
				myLog.ErrorFormat("Caught exception while attempting to get maximum group priority: {0}", ex);
				return 10000;
			}
		}

		/// <summary>
		/// Returns one page of group accounts (AccountType 3) plus the total group count.
		/// startRowNumber is a zero-based row index, so startRowNumber 10 with pageSize 5 keeps
		/// rows 10 to 14 of the sorted result.
		/// </summary>
		public PageableDataTable GetAccountGroups(string sortColumn, string sortDirection, int startRowNumber, int pageSize)
		{
			// Limitation exists only as an alias computed in the query, and the sort whitelist has
			// Limitation but not Accounts.Limitation. Without this mapping, a sort on that column
			// would fall back to GroupPriority.
			if (sortColumn == "Accounts.Limitation") sortColumn = "Limitation";

			// {0} and {1} receive the checked sort column and direction. {2} receives the none
			// text inside an N'' literal, which coalesce uses for a limitation slot with no type,
			// so the three names can always be concatenated.
			string SQLPattern =
@"

            SELECT     Accounts.GroupPriority, 
                       Accounts.AccountID, 
                       Accounts.AccountEnabled, 
                       Accounts.Expires,
                       Accounts.LastLogin,
                       Accounts.AllowAdmin,
                       Accounts.AllowNodeManagement,
                       Accounts.AllowCustomize,
                       Accounts.AccountType,
                       Accounts.GroupInfo,
                       coalesce( LimitationTypes.LimitationTypeName, N'{2}') + ', ' + coalesce( LimitationTypes_1.LimitationTypeName, N'{2}') + ', ' + coalesce( LimitationTypes_2.LimitationTypeName, N'{2}') AS Limitation

            FROM       Accounts LEFT OUTER JOIN
                       Limitations AS Limitations_2 INNER JOIN
                       LimitationTypes AS LimitationTypes_2 ON Limitations_2.LimitationTypeID = LimitationTypes_2.LimitationTypeID ON 
                       Accounts.LimitationID3 = Limitations_2.LimitationID LEFT OUTER JOIN
                       Limitations INNER JOIN
                       LimitationTypes ON Limitations.LimitationTypeID = LimitationTypes.LimitationTypeID ON Accounts.LimitationID1 = Limitations.LimitationID LEFT OUTER JOIN
                       LimitationTypes AS LimitationTypes_1 INNER JOIN
                       Limitations AS Limitations_1 ON LimitationTypes_1.LimitationTypeID = Limitations_1.LimitationTypeID ON Accounts.LimitationID2 = Limitations_1.LimitationID

            WHERE      Accounts.AccountType=3

            ORDER BY {0} {1}";

			// Only a whitelisted value or the fixed default reaches the ORDER BY text, and the
			// direction is forced to ASC or DESC.
			string SQL = string.Format(SQLPattern, GetSafeSortColumn(sortColumn, "Accounts.GroupPriority"), GetSafeSortDirection(sortDirection), noneString);

			// Set up our start and end rows.
			int startRow = startRowNumber;
			// With pageSize 0 the end row is one less than the start, so no rows are copied.
			int endRow = (startRowNumber + pageSize) - 1;

			int currRow = 0;

			// The total comes from its own query with the same AccountType filter, so it counts
			// every group, not just the page.
			string sqlTotalCount = @"SELECT COUNT(DISTINCT AccountID) AS TotalRows
                                            FROM Accounts WHERE AccountType=3";

			int totalRowCount = 0;

			// Create a results table.
			DataTable resultsTable = new DataTable();

			// Used for tracking returned data.
			resultsTable.Columns.Add("Accounts.GroupPriority", typeof(int));
			// Rows.Add below fills these columns by position, so the column order and the argument
			// order must stay in step.
			resultsTable.Columns.Add("Accounts.AccountID", typeof(string));
			resultsTable.Columns.Add("Accounts.AccountEnabled", typeof(string));
			resultsTable.Columns.Add("Accounts.Expires", typeof(string));
			resultsTable.Columns.Add("Accounts.LastLogin", typeof(string));
			resultsTable.Columns.Add("Accounts.Limitation", typeof(string));
			resultsTable.Columns.Add("Accounts.AllowAdmin", typeof(string));
			resultsTable.Columns.Add("Accounts.AllowNodeManagement", typeof(string));
			resultsTable.Columns.Add("Accounts.AllowCustomize", typeof(string));


			// Get the count of rows
			try
			{
				using (SqlCommand myCommand = SqlHelper.GetTextCommand(sqlTotalCount))
				{
					// The count runs before the page query; if it throws, totalRowCount stays 0
					// and the catch returns an empty table.
					totalRowCount = Convert.ToInt32(SqlHelper.ExecuteScalar(myCommand));
				}

				using (SqlCommand myCommand = SqlHelper.GetTextCommand(SQL))
				{
					using (IDataReader reader = SqlHelper.ExecuteReader(myCommand))
					{
						// Every row of the sorted result is read from the server, and rows outside
						// the page are only counted, so the cost grows with the whole result
						// rather than the page.
						while (reader.Read())
						{
							// Only add the rows we want. Since we have no way to tell MS SQL Server to do this
							// we must iterate and create a resulting DataTable that has only the rows we want.
							if ((currRow >= startRow) && (currRow <= endRow))
							{
								int groupPriority = Convert.ToInt32(reader["GroupPriority"]);
								string AccountID = reader["AccountID"].ToString();
								string AccountEnabled = reader["AccountEnabled"].ToString();
								// Convert.ToDateTime throws on a DBNull Expires or LastLogin,
								// which ends the loop and sends the partial table to the catch.
								DateTime dtExpires = Convert.ToDateTime(reader["Expires"]);
								string Expires = checkCrazyDate(dtExpires);
								DateTime dtLastLogin = Convert.ToDateTime(reader["LastLogin"]);
								string LastLogin = checkCrazyDate(dtLastLogin);
								
								//Group account don't track last login. We display
								// Failed/Success for group users that log in. However
								// it should not bubble up here.
								int accountType = Convert.ToInt32(reader["AccountType"]);
								// A group's last login gets its GroupInfo appended in parentheses
								// only when the date is in range; an out-of-range date stays as
								// the never text alone.
								if (accountType == 3 &&
									LastLogin != neverString)
								{
                                    string groupInfo = reader["GroupInfo"].ToString();
                                    LastLogin = LastLogin + " (" + groupInfo + ")";
								}
								
								string Limitation = reader["Limitation"].ToString();
								// Removes every empty slot after the first. Writing the none text
								// as N, 'A, N, N' becomes 'A', while 'N, B, N' becomes 'N, B',
								// since only the comma-prefixed form is removed.
								Limitation = Limitation.Replace(", " + noneString, "");
								string AllowAdmin = reader["AllowAdmin"].ToString();
								string AllowNodeManagement = reader["AllowNodeManagement"].ToString();
								string AllowCustomize = reader["AllowCustomize"].ToString();

								resultsTable.Rows.Add(groupPriority, AccountID, AccountEnabled, Expires, LastLogin, Limitation, AllowAdmin, AllowNodeManagement, AllowCustomize);
							}

							currRow++;
						}

						reader.Close();

						// Return the resultant DataTable. If the resulting rable is empty
						// NoDataMessage will be displayed.
						return new PageableDataTable(resultsTable, totalRowCount);
					}
				}
			}
			catch (Exception ex)
			{
				myLog.ErrorFormat("Caught exception while attempting to get groups for Account Management: {0}", ex);
				// The rows added before the failure are returned with the count read so far, so a
				// failed query yields a partial or empty page instead of an exception.
				return new PageableDataTable(resultsTable, totalRowCount);
			}
		}

		/// <summary>
		/// Uses the same paging scheme as the group list, but for individual accounts (AccountType
		/// 1 or 2) whose ID contains accountId as a substring. The filter is passed as a parameter
		/// to both the count query and the page query.
		/// </summary>
		public PageableDataTable GetAccounts(string accountId, string sortColumn, string sortDirection, int startRowNumber, int pageSize)
		{
			// Maps the grid key Accounts.LimitationID onto the computed Limitation alias, which is
			// in the sort whitelist.
			if (sortColumn == "Accounts.LimitationID") sortColumn = "Limitation";

			string SQLPattern =
@"
            
            SELECT     Accounts.AccountID, 
                       Accounts.AccountType, 
                       Accounts.AccountEnabled, 
                       Accounts.Expires,
                       Accounts.LastLogin,
                       Accounts.AllowAdmin,
                       Accounts.AllowNodeManagement,
                       Accounts.AllowCustomize,                       
                       coalesce( LimitationTypes.LimitationTypeName, N'{2}') + ', ' + coalesce( LimitationTypes_1.LimitationTypeName, N'{2}') + ', ' + coalesce( LimitationTypes_2.LimitationTypeName, N'{2}') AS Limitation
            FROM       Accounts LEFT OUTER JOIN
                       Limitations AS Limitations_2 INNER JOIN
                       LimitationTypes AS LimitationTypes_2 ON Limitations_2.LimitationTypeID = LimitationTypes_2.LimitationTypeID ON 
                       Accounts.LimitationID3 = Limitations_2.LimitationID LEFT OUTER JOIN
                       Limitations INNER JOIN
                       LimitationTypes ON Limitations.LimitationTypeID = LimitationTypes.LimitationTypeID ON Accounts.LimitationID1 = Limitations.LimitationID LEFT OUTER JOIN
                       LimitationTypes AS LimitationTypes_1 INNER JOIN
                       Limitations AS Limitations_1 ON LimitationTypes_1.LimitationTypeID = Limitations_1.LimitationTypeID ON Accounts.LimitationID2 = Limitations_1.LimitationID

            WHERE      Accounts.AccountID LIKE '%' + @AccountID + '%' AND (Accounts.AccountType=1 OR Accounts.AccountType=2)

            ORDER BY {0} {1}";

			string SQL = string.Format(SQLPattern, GetSafeSortColumn(sortColumn, "Accounts.AccountID"), GetSafeSortDirection(sortDirection), noneString);

			// Set up our start and end rows.
			int startRow = startRowNumber;
			int endRow = (startRowNumber + pageSize) - 1;

			int currRow = 0;

			// An empty accountId makes the pattern '%%', which matches every ID, and any % or _ in
			// the filter acts as a LIKE wildcard.
			string sqlTotalCount = @"SELECT COUNT(DISTINCT AccountID) AS TotalRows
                                            FROM Accounts WHERE AccountID LIKE '%' + @AccountID + '%' AND (AccountType=1 OR AccountType=2)";

			int totalRowCount = 0;

			// Create a results table.
			DataTable resultsTable = new DataTable();

			// Used for tracking returned data.
			resultsTable.Columns.Add("Accounts.AccountID", typeof(string));
			resultsTable.Columns.Add("Accounts.AccountType", typeof(int));
			resultsTable.Columns.Add("Accounts.AccountEnabled", typeof(string));
			resultsTable.Columns.Add("Accounts.Expires", typeof(string));
			resultsTable.Columns.Add("Accounts.LastLogin", typeof(string));
			resultsTable.Columns.Add("Accounts.Limitation", typeof(string));
			resultsTable.Columns.Add("Accounts.AllowAdmin", typeof(string));
			resultsTable.Columns.Add("Accounts.AllowNodeManagement", typeof(string));
			resultsTable.Columns.Add("Accounts.AllowCustomize", typeof(string));


			// Get the count of rows
			try
			{
				using (SqlCommand myCommand = SqlHelper.GetTextCommand(sqlTotalCount))
				{
					myCommand.Parameters.AddWithValue("@AccountID", accountId);
					totalRowCount = Convert.ToInt32(SqlHelper.ExecuteScalar(myCommand));
				}

				using (SqlCommand myCommand = SqlHelper.GetTextCommand(SQL))
				{
					myCommand.Parameters.AddWithValue("@AccountID", accountId);

					using (IDataReader reader = SqlHelper.ExecuteReader(myCommand))
					{
						while (reader.Read())
						{
							// Only add the rows we want. Since we have no way to tell MS SQL Server to do this
							// we must iterate and create a resulting DataTable that has only the rows we want.
							if ((currRow >= startRow) && (currRow <= endRow))
							{
								string AccountID = reader["AccountID"].ToString();
								int AccountType = Convert.ToInt32(reader["AccountType"]);
								string AccountEnabled = reader["AccountEnabled"].ToString();
								DateTime dtExpires = Convert.ToDateTime(reader["Expires"]);
								string Expires = checkCrazyDate(dtExpires);
								DateTime dtLastLogin = Convert.ToDateTime(reader["LastLogin"]);
								string LastLogin = checkCrazyDate(dtLastLogin);
								string Limitation = reader["Limitation"].ToString();
								Limitation = Limitation.Replace(", " + noneString, "");
								string AllowAdmin = reader["AllowAdmin"].ToString();
								string AllowNodeManagement = reader["AllowNodeManagement"].ToString();
								string AllowCustomize = reader["AllowCustomize"].ToString();

								resultsTable.Rows.Add(AccountID, AccountType, AccountEnabled, Expires, LastLogin, Limitation, AllowAdmin, AllowNodeManagement, AllowCustomize);
							}

							currRow++;
						}

						// Return the resultant DataTable. If the resulting rable is empty
						// NoDataMessage will be displayed.
						return new PageableDataTable(resultsTable, totalRowCount);
					}
				}
			}
			catch (Exception ex)
			{
				myLog.ErrorFormat("Caught exception while attempting to get acounts for Account Management: {0}", ex);
				// As with groups, a failure is logged and the partial table is returned with
				// whatever count was read.
				return new PageableDataTable(resultsTable, totalRowCount);
			}
		}

		/// <summary>
		/// Returns sortColumn unchanged, in the caller's casing, when it is in the case-insensitive
		/// whitelist. A null or unlisted value gives the supplied default.
		/// </summary>
		private static string GetSafeSortColumn(string sortColumn, string defaultColumn)
		{
			return (sortColumn != null && allowedSortColumns.Contains(sortColumn)) ? sortColumn : defaultColumn;
		}

		/// <summary>
		/// Any value other than DESC in some casing, including null, becomes ASC.
		/// </summary>
		private static string GetSafeSortDirection(string sortDirection)
		{
			return string.Equals(sortDirection, "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
		}

		/// <summary>
		/// Deletes each ID with its own command and no transaction, so a failure is logged at debug
		/// level and the remaining IDs are still tried. An affected count other than 1, such as 0
		/// for an unknown ID, is only logged.
		/// </summary>
		public void DeleteAccounts(IEnumerable<string> accountId)
		{
			foreach (string s in accountId)
			{
				try
				{
					using (SqlCommand myCommand = SqlHelper.GetTextCommand("DELETE FROM Accounts WHERE AccountID=@accountId "))
					{
						myCommand.Parameters.AddWithValue("@accountId", s);
						int rowsAffected = SqlHelper.ExecuteNonQuery(myCommand);

						if (1 != rowsAffected)
						{
							myLog.DebugFormat("Attempted to delete from {0} Accounts table and {1} rows were affected.", s, rowsAffected);
						}
					}
				}
				catch (Exception ex)
				{
					myLog.DebugFormat("Caught exception in DeleteAccounts: \"{0}\". Exception details: {1}", ex.Message, ex);
				}
			}
			// Runs after the loop even when single deletes failed, because those failures are
			// caught inside it.
			MembershipAccountDAL.CleanupWindowsVirtualAccounts();
		}

		/// <summary>
		/// Deletes the given accounts and renumbers the remaining group accounts to 1..n in their
		/// existing GroupPriority order, all in one transaction, so a failure leaves both the
		/// deletions and the priorities unapplied. Example: groups at 1, 2, 3, 4 with the one at 2
		/// deleted end as 1, 2, 3.
		/// </summary>
		public void DeleteAccountGroups(IEnumerable<string> AccountID)
		{
			try
			{
				try
				{								
					// Use a transaction to automatically roll-back the updates
					// if there is an error.
					using (SqlConnection connection = DatabaseFunctions.CreateConnection())
					using (SqlTransaction txn = connection.BeginTransaction())
					{
						try
						{
							string SQL;

							// Delete the group entries.
							foreach (string aID in AccountID)
							{
								// The delete matches by AccountID alone, whatever the account
								// type.
								SQL = "DELETE FROM Accounts WHERE AccountID=@AccountID ";

								using (SqlCommand myCommand = SqlHelper.GetTextCommand(SQL))
								{
									myCommand.Parameters.AddWithValue("@AccountID", aID);
									SqlHelper.ExecuteNonQuery(myCommand, connection, txn);
								}
							}

							// Reorder Account Group priority
							List<string> accountIDs = new List<string>();

							// Get sorted list of Account IDs
							SQL = "SELECT * FROM Accounts WHERE AccountType=3 ORDER BY GroupPriority ASC";

							// The reader shares the connection and transaction, so it sees the
							// rows deleted above. Its using block closes it before the UPDATE
							// commands reuse the connection.
							using (SqlCommand myCommand = SqlHelper.GetTextCommand(SQL))
							using (IDataReader reader = SqlHelper.ExecuteReader(myCommand, connection, txn))
							{
								while (reader.Read())
								{
									accountIDs.Add(reader["AccountID"].ToString());
								}
							}
							SQL = " UPDATE Accounts SET GroupPriority=@Priority WHERE AccountID = @AccountID";

							int currPriority = 1;

							// Re-write each group priority in order
							foreach (string account in accountIDs)
							{
								using (SqlCommand myCommand = SqlHelper.GetTextCommand(SQL))
								{
									myCommand.Parameters.AddWithValue("@Priority", currPriority);
									myCommand.Parameters.AddWithValue("@AccountID", account);
									SqlHelper.ExecuteNonQuery(myCommand, connection, txn);
								}

								// Adds one per group, giving consecutive priorities starting at 1.
								currPriority = ++currPriority;
							}

							// Commit the transaction.
							txn.Commit();
						}
						catch (Exception ex)
						{
							myLog.ErrorFormat("Caught exception in Delete Group Accounts: \"{0}\". Exception details: {1}", ex.Message, ex);
							// Rollback undoes the deletes together with any priority rewrites
							// already sent.
							txn.Rollback();
						}
					}
				}
				catch (Exception ex)
				{
					// Catches errors raised outside the inner block, such as creating the
					// connection, starting the transaction or rolling it back.
					myLog.ErrorFormat("Caught exception in Delete Group Accounts: \"{0}\". Exception details: {1}", ex.Message, ex);
				}
			}
			finally
			{
				// Cleanup sits in finally, so it runs even when the deletion was rolled back.
				MembershipAccountDAL.CleanupWindowsVirtualAccounts();
			}
		}

		/// <summary>
		/// accountIDs and accountPriorities are matched by position, with the nth ID taken to hold
		/// the nth priority. Each group swaps with the group one priority above it: a group at 3
		/// moves to 2 and the group at 2 moves to 3. All swaps share one transaction, and members
		/// are notified only after the commit.
		/// </summary>
		public bool MoveUpGroupAccount(IEnumerable<string> accountIDs, string[] accountPriorities)
		{
			try
			{
				//Use a transaction to automatically roll-back the updates
				//if there is an error.
				using (SqlConnection connection = DatabaseFunctions.CreateConnection())
				using (SqlTransaction txn = connection.BeginTransaction())
				{
					try
					{
						List<string> affectedGroups = new List<string>();

						int counter = -1;
						foreach (string accountID in accountIDs)
						{
							counter++;

							// int.Parse throws on a non-numeric entry, and a priority array
							// shorter than the ID list throws IndexOutOfRangeException; either one
							// rolls back every swap.
							int currPriority = int.Parse(accountPriorities[counter]);
							int swapPriority = currPriority - 1;

							// Get the name of the Account we need to switch with.
							string swapName;
							using (SqlCommand myCommand = SqlHelper.GetTextCommand("SELECT AccountID FROM Accounts WHERE GroupPriority=@GroupPriority AND AccountType=3"))
							{
								myCommand.Parameters.AddWithValue("@GroupPriority", swapPriority);
								// The lookup and the updates run inside the transaction, so later
								// iterations see the priorities already swapped.
								swapName = SqlHelper.ExecuteScalar(myCommand, connection, txn).ToString();
							}

							// Raise the priority of the Account by one.
							using (SqlCommand myCommand = SqlHelper.GetTextCommand(" UPDATE Accounts SET GroupPriority=@Priority WHERE AccountID = @AccountID"))
							{
								myCommand.Parameters.AddWithValue("@Priority", swapPriority);
								myCommand.Parameters.AddWithValue("@AccountID", accountID);
								SqlHelper.ExecuteNonQuery(myCommand, connection, txn);

								// Lower the now old priority of the Account we need to swap with.
								myCommand.Parameters.Clear();
								// With the parameters cleared, the same UPDATE command is reused
								// for the other row of the swap.
								myCommand.Parameters.AddWithValue("@Priority", currPriority);
								myCommand.Parameters.AddWithValue("@AccountID", swapName);
								SqlHelper.ExecuteNonQuery(myCommand, connection, txn);
							}
							// Both groups in a swap are recorded, because each one's rank changed.
							affectedGroups.Add(accountID);
							affectedGroups.Add(swapName);
						}

						// Commit the transaction.
						txn.Commit();

						//OPSNPM-322
						//after change of priority I have to notify affected users
						NotifyLimitationChangeForGroupsAndMembers(affectedGroups);

						return true;
					}
					catch (Exception ex)
					{
						myLog.DebugFormat("Caught exception in MoveUpGroupAccount \"{0}\". Exception details: {1}", ex.Message, ex);
						// One failed swap rolls back all of them and the method reports false.
						txn.Rollback();
						return false;
					}
				}
			}
			catch (Exception ex)
			{
				myLog.DebugFormat("Caught exception in MoveUpGroupAccount \"{0}\". Exception details: {1}", ex.Message, ex);
				return false;
			}
		}

		/// <summary>
		/// Mirrors MoveUpGroupAccount: each selected group swaps with the group at priority + 1, in
		/// one transaction, with notification after the commit.
		/// </summary>
		public bool MoveDownGroupAccount(IEnumerable<string> accountIDs, string[] accountPriorities)
		{
			try
			{
				//Use a transaction to automatically roll-back the updates
				//if there is an error.
				using (SqlConnection connection = DatabaseFunctions.CreateConnection())
				using (SqlTransaction txn = connection.BeginTransaction())
				{
					try
					{
						List<string> affectedGroups = new List<string>();

						// Groups lowest in the list move first, so each swap still sees the priority it was given.
						List<string> ids = accountIDs.ToList();
						// Example of the descending order, with selected groups at 2 and 3 of
						// four: 3 moves to 4 (4 goes to 3), then 2 moves to 3 (that group, now at
						// 3, goes to 2). The result is old 4 at 2, old 2 at 3 and old 3 at 4.
						int[] order = Enumerable.Range(0, ids.Count).OrderByDescending(i => int.Parse(accountPriorities[i])).ToArray();
						foreach (int counter in order)
						{
							string accountID = ids[counter];

							int currPriority = int.Parse(accountPriorities[counter]);
							int swapPriority = currPriority + 1;

							// Get the name of the Account we need to switch with
							string swapName;
							using (SqlCommand myCommand = SqlHelper.GetTextCommand("SELECT AccountID FROM Accounts WHERE GroupPriority=@GroupPriority AND AccountType=3"))
							{
								myCommand.Parameters.AddWithValue("@GroupPriority", swapPriority);
								swapName = SqlHelper.ExecuteScalar(myCommand, connection, txn).ToString();
							}

							// Lower the priority of the Account by one.
							using (SqlCommand myCommand = SqlHelper.GetTextCommand(" UPDATE Accounts SET GroupPriority=@Priority WHERE AccountID = @AccountID"))
							{
								myCommand.Parameters.AddWithValue("@Priority", swapPriority);
								myCommand.Parameters.AddWithValue("@AccountID", accountID);
								SqlHelper.ExecuteNonQuery(myCommand, connection, txn);

								// Raise the now old priority of the Account we need to swap with.								
								myCommand.Parameters.Clear();
								myCommand.Parameters.AddWithValue("@Priority", currPriority);
								myCommand.Parameters.AddWithValue("@AccountID", swapName);
								SqlHelper.ExecuteNonQuery(myCommand, connection, txn);
							}
							affectedGroups.Add(accountID);
							affectedGroups.Add(swapName);
						}
						// Commit the transaction.
						txn.Commit();

						// Runs only once the swaps are committed, so a rolled-back batch sends
						// nothing.
						NotifyLimitationChangeForGroupsAndMembers(affectedGroups);

						return true;
					}
					catch (Exception ex)
					{
						myLog.DebugFormat("Caught exception in MoveUpGroupAccount \"{0}\". Exception details: {1}", ex.Message, ex);
						txn.Rollback();
						return false;
					}
				}
			}
			catch (Exception ex)
			{
				myLog.DebugFormat("Caught exception in MoveUpGroupAccount \"{0}\". Exception details: {1}", ex.Message, ex);
				return false;
			}
		}

		/// <summary>
		/// Turns changed group names into their member accounts. Null or empty names and duplicates
		/// are dropped, members are gathered with GetUsersForGroup, and the deduplicated list is
		/// passed on. The group accounts themselves are not reported, only their members.
		/// </summary>
		private void NotifyLimitationChangeForGroupsAndMembers(IEnumerable<string> groups)
		{
			ParameterCheck.IsNotNull(groups, "groups", "You must specify list of groups to change.");
			// OPSNPM-323
			List<string> affectedGroups = groups
				.Where(item => !string.IsNullOrEmpty(item))
				.Distinct().ToList();

			List<string> affectedUsers = new List<string>();
			foreach (string groupName in affectedGroups)
			{
				try
				{
					// A group whose member lookup throws is logged and skipped, so the other
					// groups are still handled.
					var users = GetUsersForGroup(groupName);
					affectedUsers.AddRange(users);
				}
				catch (Exception ex)
					//We don't want to throw, something horrible can happen here.
				{
					myLog.Error("Cannot get users for group " + groupName, ex);
				}
			}

			affectedUsers = affectedUsers.Distinct().ToList();

			NotifyLimitationChangeForUsers(affectedUsers);
		}

		/// <summary>
		/// Reports one account-modification indication per user through a single reporter
		/// connection, carrying the account's LimitationID1, or 0 when it is null or not found. If
		/// loading limitations fails, an empty dictionary is used, so every user gets 0. A failed
		/// report for one user is logged and the loop continues.
		/// </summary>
		private void NotifyLimitationChangeForUsers(IEnumerable<string> users)
		{
			ParameterCheck.IsNotNull(users, "users", "You must specify list of users to change.");
            Dictionary<string, int?> dict = null;
		    try
		    {
                dict = GetLimitationID1ForAllUsers();
		    }
		    catch (Exception ex)
		    {
		        myLog.Error("Error while getting information about accounts.", ex);
		        dict = new Dictionary<string, int?>();
		    }

			//OPSNPM-323
			using (IndicationReporterProxy reporterToMainHost = InformationServiceConnectionProvider.CreateReporterToMainHostV3())
			{
				foreach (string accExtenal in users)
				{
				    try
				    {
                        int? limitation1;
                        // The dictionary uses the default ordinal, case-sensitive comparison, so
                        // the user name must match the stored AccountID exactly.
                        if (!dict.TryGetValue(accExtenal, out limitation1))
                        {
                            myLog.WarnFormat("LimitationID1 for Account = {0} was not found. Default one will be used.",accExtenal);
                        }

                        PropertyBag properties = new PropertyBag();
                        properties["AccountID"] = accExtenal;
                        properties["InstanceType"] = "Orion.Accounts";
                        properties["LimitationID1"] = limitation1.GetValueOrDefault(0);

					    reporterToMainHost.ReportIndication(IndicationHelper.GetIndicationType(IndicationType.Notification_AccountModification),
					                                        IndicationHelper.GetIndicationProperties(), properties);
				    }
                    catch (Exception ex)
					    //We don't want to throw, something horrible can happen here.
				    {
				        myLog.Error("Notification failed.", ex);
				    }
				}
			}
		}

        /// <summary>
        /// Reads every account's LimitationID1 in one query, keyed by AccountID. Rows with a null
        /// AccountID are skipped and a null limitation is stored as null. A repeated AccountID
        /// makes Add throw, which the caller turns into an empty dictionary.
        /// </summary>
        private Dictionary<string, int?> GetLimitationID1ForAllUsers()
        {
            string query = "SELECT AccountID, LimitationID1 FROM Accounts";

            using (SqlCommand command = SqlHelper.GetTextCommand(query))
            using (IDataReader reader = SqlHelper.ExecuteReader(command))
            {
                var d = new Dictionary<string, int?>();
                while (reader.Read())
                {
                    if (!reader.IsDBNull(0))
                    {
                        string accountId = reader.GetString(0);
                        int? limitation1 = (!reader.IsDBNull(1)) ? (int?)reader.GetInt32(1) : (int?)null;
                        d.Add(accountId, limitation1);
                    }
                }
                return d;
            }
        }


        /// <summary>
        /// Returns the never text for dates before 1 January 1984 or after 1 January 2099; both
        /// bounds count as in range. Otherwise it returns the full date and time pattern F in the
        /// current culture. The group list compares the result with the never text to decide
        /// whether to append GroupInfo.
        /// </summary>
        public string checkCrazyDate(DateTime dateToCheck)
		{
			string valueToReturn;
			string stringToCheck = dateToCheck.ToString(System.Globalization.CultureInfo.InvariantCulture);
			DateTime maxDate = new DateTime(2099, 1, 1, 0, 0, 0);
			DateTime minDate = new DateTime(1984, 1, 1, 0, 0, 0);

			if (DateTime.Compare(dateToCheck,minDate)<0
				||
				DateTime.Compare(dateToCheck,maxDate)>0)
			{
				valueToReturn = neverString;
			}
			else
			{
				// Europe requires the following, the original problem.
				valueToReturn = string.Format("{0:F}", dateToCheck);
			}

			return valueToReturn;
		}


        /// <summary>
        /// Returns member accounts (AccountType 4) whose GroupInfo equals groupName. A null or
        /// empty name returns an empty list without querying, and query errors are not caught here.
        /// </summary>
        public static IEnumerable<string> GetUsersForGroup(string groupName)
		{
			List<string> users = new List<string>();
			if (string.IsNullOrEmpty(groupName))
			{
				return users;
			}
			string query = "SELECT AccountID FROM Accounts WHERE AccountType = 4 AND GroupInfo = @groupName";
			using (SqlCommand command = SqlHelper.GetTextCommand(query))
			{
				command.Parameters.AddWithValue("@groupName", groupName);
				using (IDataReader reader = SqlHelper.ExecuteReader(command))
				{
					while (reader.Read())
					{
						users.Add(DatabaseFunctions.GetString(reader, "AccountID"));
					}
				}
			}
			return users;
		}

		/// <summary>
		/// A null or empty group name throws ArgumentNullException, even for an empty string.
		/// Account types other than 3 return without touching any member.
		/// </summary>
		public static void UpdateGroupUsersLimitations(string groupName, int accountType, int limitationID1, int limitationID2, int limitationID3)
		{
			if (string.IsNullOrEmpty(groupName)) throw new ArgumentNullException("groupName");
			//limitation has sense only for group accounts
			if(accountType!=3)return;
			IEnumerable<string> users = GetUsersForGroup(groupName);
			// One collection holding the three limitation IDs as ints is built once and applied to
			// every member through AccountProfileDAL.SetProperties.
			var properties = new SettingsPropertyValueCollection
				{
					new SettingsPropertyValue(new SettingsProperty("LimitationID1")
						{
							PropertyType = typeof(int)
						}){PropertyValue = limitationID1},
					new SettingsPropertyValue(new SettingsProperty("LimitationID2")
						{
							PropertyType = typeof(int)
						}){PropertyValue = limitationID2},
					new SettingsPropertyValue(new SettingsProperty("LimitationID3")
						{
							PropertyType = typeof(int)
						}){PropertyValue = limitationID3},
				};
			foreach (string user in users)
			{
				AccountProfileDAL.SetProperties(user, properties);
			}
		}

		#region r/o Properties

		/// <summary>
		/// A single static log shared by the static and instance methods.
		/// </summary>
		public static readonly ValteMex.Logging.Log myLog = new ValteMex.Logging.Log();

		/// <summary>
		/// neverString replaces out-of-range dates. noneString fills empty limitation slots in SQL
		/// and is then stripped from the joined text. Both are instance fields, so the static
		/// methods cannot use them.
		/// </summary>
		private readonly string neverString = ValteMex.Orion.Core.Strings.Resources.LIBCODE_TM0_29;
		private readonly string noneString = ValteMex.Orion.Core.Strings.Resources.LIBCODE_AK0_18;

		/// <summary>
		/// Case-insensitive whitelist of ORDER BY values. Both qualified and bare names are
		/// accepted, and Limitation refers to the alias computed in the list queries.
		/// </summary>
		private static readonly HashSet<string> allowedSortColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"Accounts.GroupPriority", "GroupPriority",
			"Accounts.AccountID", "AccountID",
			"Accounts.AccountType", "AccountType",
			"Accounts.AccountEnabled", "AccountEnabled",
			"Accounts.Expires", "Expires",
			"Accounts.LastLogin", "LastLogin",
			"Accounts.AllowAdmin", "AllowAdmin",
			"Accounts.AllowNodeManagement", "AllowNodeManagement",
			"Accounts.AllowCustomize", "AllowCustomize",
			"Accounts.GroupInfo", "GroupInfo",
			"Limitation"
		};
		#endregion
	}
}
