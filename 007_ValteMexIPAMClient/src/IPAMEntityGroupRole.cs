/*
 * Wraps the group-role part of the business layer: it validates account and group identifiers,
 * forwards adds, updates, deletes, lookups, web-edit and node-role calls, and after every
 * business-layer call except Get asks the application's internal status cache to refresh when the
 * SwisProxy's AutoSyncStatus is true. Set joins Get with either Add or Update. The
 * CountCustomRoles overloads bypass the business layer, query IPAM.AccountRoles directly and hand
 * the rows to ResolveGroupRoles, which reduces each row to one effective role and counts the rows.
 */
using System;
using System.Collections.Generic;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Client;
using ValteMex.IPAM.Common.Security;

namespace ValteMex.IPAM.Client
{
	public class IPAMEntityGroupRole : ProxyEntity<ValteMex.IPAM.Contract.Service.IIpamGroupRoleProxy>
	{
		#region public interface

		#region constructor
		
		internal IPAMEntityGroupRole(IpamClientProxy proxy) : base(proxy)
		{}

		#endregion //constructor

		#region private helpers

		/// <summary>
		/// An empty or null account ID or a missing group ID raises ArgumentNullException, and a
		/// negative group ID raises ArgumentOutOfRangeException; a group ID of zero passes.
		/// </summary>
		private void CheckInputs(string accountId, int? groupId)
		{
			if (string.IsNullOrEmpty(accountId))
				throw new ArgumentNullException("AccountId");

			if (groupId == null)
				throw new ArgumentNullException("GroupId");

			if (groupId < 0 && groupId != null)
				throw new ArgumentOutOfRangeException("GroupId", "Group ID is invalid");
		}

		#endregion

		#region public methods

		#region CRUD

		public int Add(GroupRole role, bool enableEventLogging)
		{
			if (null == role)
				throw new ArgumentNullException("role");

			CheckInputs(role.AccountId, role.GroupId);
			int returnvalue = BizLayer.Add(role, enableEventLogging);
            
			// The refresh comes after the business-layer call so the cache is rebuilt from the
			// changed data; it is skipped when AutoSyncStatus is anything other than true.
			if (Proxy.SwisProxy.AutoSyncStatus == true)
				Proxy.AppProxy.InternalStatus.EnsureCache(true);

			return returnvalue;
		}

		public bool Update(GroupRole role, bool enableEventLogging)
		{
			if (null == role)
				throw new ArgumentNullException("role");

			CheckInputs(role.AccountId, role.GroupId);
			bool returnvalue = BizLayer.Update(role, enableEventLogging);
			// AcceptChanges runs only when the business layer reports success.
			if (returnvalue)
				role.AcceptChanges();

            if (Proxy.SwisProxy.AutoSyncStatus == true)
                Proxy.AppProxy.InternalStatus.EnsureCache(true);

			return returnvalue;
		}

		public bool Delete(string accountId, string groupId, bool enableEventLogging)
		{
			// Parse the group ID based
			int parsedGroupId = IpamAccountRole.ParseGroupId(groupId);
			// The group ID string is parsed before validation, so a parsed negative value is
			// rejected here rather than sent to the business layer.
			CheckInputs(accountId, parsedGroupId);

			bool returnvalue = BizLayer.Delete(accountId, parsedGroupId, enableEventLogging);

            if (Proxy.SwisProxy.AutoSyncStatus == true)
                Proxy.AppProxy.InternalStatus.EnsureCache(true);

			return returnvalue;
		}

		public GroupRole Get(string accountId, string groupId)
		{
			// Parse the group ID based
			int parsedGroupId = IpamAccountRole.ParseGroupId(groupId);
			CheckInputs(accountId, parsedGroupId);
            return BizLayer.Get(accountId, parsedGroupId);
		}

		#endregion //CRUD

		/// <summary>
		/// Sets a group role for a user account
		/// </summary>
		/// <param name="accountId"></param>
		/// <param name="groupId"></param>
		/// <param name="rolename"></param>
		/// <param name="enableEventLogging"></param>
		/// <returns></returns>
		public bool Set(string accountId, string groupId, string rolename, bool enableEventLogging)
		{
			// When no role exists a new GroupRole is built from the raw strings and added, and
			// success means a positive ID, so an ID of zero counts as failure; otherwise only the
			// Role is replaced, parsed from rolename, and the role is updated.
			GroupRole group = Get(accountId, groupId);
			if (null == group)
			{
				group = new GroupRole(accountId, groupId, rolename);
				return Add(group, enableEventLogging) > 0;
			}
			else
			{
				group.Role = IpamAccountRole.ParseRole(rolename);
				return Update(group, enableEventLogging);
			}
		}

		/// <summary>
		/// Given an account ID, get the number of groups that they have custom roles
		/// </summary>
		/// <param name="accountId">Account identifier</param>
		/// <returns></returns>
		public void CountCustomRoles(string accountId, 
			out Dictionary<AccountRole, int> roles, out int total, out int custom)
		{
			total = 0;
			custom = 0;
			roles = new Dictionary<AccountRole, int>();
			// Single quotes are doubled because the ID sits inside a quoted literal, so a'b
			// becomes a''b; a null ID becomes an empty string.
			string query = CustomRolesQuery
				+ string.Format(" WHERE AccountID='{0}'", (accountId ?? string.Empty).Replace("'", "''"));

			using (System.Data.DataTable dt = Proxy.SwisProxy.Query(query))
			{
				// When the query returns null the outputs stay at zero totals and an empty
				// dictionary.
				if (null == dt)
					return;

				roles = ResolveGroupRoles(dt.Rows, out total, out custom);
			}
		}

		public void CountCustomRoles(int groupId,
			out Dictionary<AccountRole, int> roles, out int total, out int custom)
		{
			total = 0;
			custom = 0;
			roles = new Dictionary<AccountRole, int>();
			// The group ID is an integer, so it is written into the quoted literal without
			// escaping.
			string query = CustomRolesQuery
				+ string.Format(" WHERE GroupId = '{0}'", groupId);

			using (System.Data.DataTable dt = Proxy.SwisProxy.Query(query))
			{
				if (null == dt)
					return;

				roles = ResolveGroupRoles(dt.Rows, out total, out custom);
			}
		}

		/// <summary>
		/// Seeds the result dictionary so each of these five roles appears with a count, even zero,
		/// whatever the rows contain.
		/// </summary>
		private static AccountRole[] AccountRoles = new AccountRole[] {
			AccountRole.SiteAdmin,
			AccountRole.PowerUser,
			AccountRole.Operator,
			AccountRole.ReadOnly,
			AccountRole.NoAccess
		};
		/// <summary>
		/// Each column is aliased with the matching role's enum name so ResolveGroupRoles can read
		/// it with role.ToString(); the Admin column maps to SiteAdmin.
		/// </summary>
		private static string CustomRolesQuery = string.Format(
			"SELECT " +
			"NoAccess AS {0}," +
			"ReadOnly AS {1}," +
			"Operator AS {2}," +
			"PowerUser AS {3}," +
			"Admin AS {4}" +
			" FROM IPAM.AccountRoles ",
			AccountRole.NoAccess.ToString(),
			AccountRole.ReadOnly.ToString(),
			AccountRole.Operator.ToString(),
			AccountRole.PowerUser.ToString(),
			AccountRole.SiteAdmin.ToString());
		/// <summary>
		/// Resolve the matrices of group roles into 
		/// </summary>
		/// <param name="rows"></param>
		/// <param name="total"></param>
		/// <param name="custom"></param>
		/// <returns></returns>
		private Dictionary<AccountRole, int> ResolveGroupRoles(System.Data.DataRowCollection rows, out int total, out int custom)
		{
			total = 0;
			custom = 0;
			Dictionary<AccountRole, int> interpretedRows = new Dictionary<AccountRole, int>();
			foreach (AccountRole foreachVariableToUseForInitialization in AccountRoles)
			{
				AccountRole role = foreachVariableToUseForInitialization;
				interpretedRows.Add(role, 0);
			}

			// For each row the role with the smallest non-null value becomes the effective role.
			// For example NoAccess 3, ReadOnly 0, Operator 2, PowerUser 5 and Admin null give
			// ReadOnly with min 0, adding one to total, custom and the ReadOnly count.
			for (int ii = 0; ii < rows.Count; ii++)
			{
				int min = int.MaxValue;
				AccountRole effective = AccountRole.Unknown;
				foreach (AccountRole foreachVariableRole in interpretedRows.Keys)
				{
					AccountRole role = foreachVariableRole;
					object isnull = rows[ii][role.ToString()];
					if (isnull == null || isnull == DBNull.Value)
						continue;
					// The cast unboxes, so the column must hold an int; any other boxed type
					// throws InvalidCastException.
					int value = (int)isnull;
					// Only strictly larger values are skipped, so on a tie the role enumerated
					// later replaces the earlier one.
					if (value > min)
						continue;  // not important
					min = value;
					effective = role;
				}
				// Effective stays Unknown only when every role column in the row is null, and such
				// a row adds nothing to any count.
				if (effective == AccountRole.Unknown)
					continue; // row had nulls
				total++;

				if (min == 0)
					custom++;

				interpretedRows[effective]++;
			}

			return interpretedRows;
		}
		#endregion //public methods

		#region WebEdit Methods

		public string WebEditAccountClone(string accountId)
		{
			if (string.IsNullOrEmpty(accountId))
				throw new ArgumentNullException("AccountId");

			string webId = BizLayer.WebEditAccountClone(accountId);

			if (Proxy.SwisProxy.AutoSyncStatus == true)
				Proxy.AppProxy.InternalStatus.EnsureCache(true);

			return webId;
		}

		public bool WebEditAccountSubmit(string accountId, string webId)
		{
			if (string.IsNullOrEmpty(accountId))
				throw new ArgumentNullException("AccountId");
			if (string.IsNullOrEmpty(webId))
				throw new ArgumentNullException("WebId");

			bool result = BizLayer.WebEditAccountSubmit(accountId, webId);

			if (Proxy.SwisProxy.AutoSyncStatus == true)
				Proxy.AppProxy.InternalStatus.EnsureCache(true);

			return result;
		}

		public bool WebEditAccountCancel(string webId)
		{
			if (string.IsNullOrEmpty(webId))
				throw new ArgumentNullException("WebId");

			bool result = BizLayer.WebEditAccountCancel(webId);

			if (Proxy.SwisProxy.AutoSyncStatus == true)
				Proxy.AppProxy.InternalStatus.EnsureCache(true);

			return result;
		}

		#endregion //WebEdit Methods

		#region Node Membership

		public IEnumerable<AccountRole> GetGroupNodeRole(string accountId, int[] groupIds)
		{
			if (string.IsNullOrEmpty(accountId))
				throw new ArgumentNullException("accountId");

			// An empty array is allowed and passed through unchanged; only null is rejected.
			if (groupIds == null)
				throw new ArgumentNullException("groupIds");
			
			IEnumerable<AccountRole> roles = BizLayer.GetGroupNodeRole(accountId, groupIds);

			// The refresh also follows this call, even though it only reads roles.
			if (Proxy.SwisProxy.AutoSyncStatus == true)
				Proxy.AppProxy.InternalStatus.EnsureCache(true);

			return roles;
		}

		public bool ForceAccountToRole(string accountId, AccountRole role, bool enableEventLogging)
		{
			if (string.IsNullOrEmpty(accountId))
				throw new ArgumentNullException("accountId");

			// Only the five concrete roles are accepted; any other AccountRole value, such as
			// Unknown, is rejected before the business layer is called.
			if (role != AccountRole.SiteAdmin && role != AccountRole.PowerUser && role != AccountRole.Operator
				&& role != AccountRole.ReadOnly && role != AccountRole.NoAccess)
				throw new ArgumentOutOfRangeException("role");

			bool result = BizLayer.ForceAccountToRole(accountId, role, enableEventLogging);

			if (Proxy.SwisProxy.AutoSyncStatus == true)
				Proxy.AppProxy.InternalStatus.EnsureCache(true);

			return result;
		}

		public bool ForceAccountToCustomRole(string accountId)
		{
			if (string.IsNullOrEmpty(accountId))
				throw new ArgumentNullException("accountId");

			bool result = BizLayer.ForceAccountToCustomRole(accountId);

			if (Proxy.SwisProxy.AutoSyncStatus == true)
				Proxy.AppProxy.InternalStatus.EnsureCache(true);

			return result;
		}

		#endregion //Node Membership

		#endregion // public interface
	}
}
