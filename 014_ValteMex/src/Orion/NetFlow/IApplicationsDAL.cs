/*
 * Declares data access for applications. It covers collection reads, lookup by ID or by mapping
 * and protocol flags, deletion, enabling, restoring defaults, port-count summaries, paged raw
 * reads and collision handling.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.NetFlow
{
	public interface IApplicationsDAL
	{
		ApplicationsInfoBag GetApplicationPortsCollection(Boolean enabledOnly);
		ApplicationGroupsCollection GetApplicationGroupsCollection(Boolean enabledOnly);
		Boolean GetApplication(Int32 appID, out Application app);
        /// <summary>
        /// Looks up by a mapped value plus TCP and UDP flags instead of by ID.
        /// </summary>
        Boolean GetApplication(Int32 mapTo, Boolean TCP, Boolean UDP, out Application app);
		void DeleteApplication(Int32 appID);
		Int32 EnabledCount();
		Int32 EnabledPortsCount();
		void SinglePortAppInfo(out Int32 appCount, out Int32 portsMonitored);
		void MultiPortAppInfo(out Int32 appCount, out Int32 portsMonitored);
		/// <summary>
		/// These overloads take the enabled-only filter explicitly. The shorter forms leave that
		/// choice to the implementation.
		/// </summary>
		void SinglePortAppInfo(out Int32 appCount, out Int32 portsMonitored, Boolean onlyEnabled);
		void MultiPortAppInfo(out Int32 appCount, out Int32 portsMonitored, Boolean onlyEnabled);
		void Enable(Int32 appID, Boolean enableState);
		void EnableAll(Boolean enableState);
		void RestoreToDefault();
		Boolean VerifyApplication(Int32 appID, out ApplicationCollisionsCollection collisions);
		/// <summary>
		/// This overload runs the check on a connection and transaction that the caller supplies.
		/// </summary>
		Boolean VerifyApplication(Int32 appID, out ApplicationCollisionsCollection collisions, SqlConnection connection, SqlTransaction transaction);
		void UpdateApplication(Application app);
		void ResolveCollision(ApplicationCollisionException ex);
		/// <summary>
		/// Returns an Int32 and passes the page back through result. itemCount and startIndex
		/// select the slice.
		/// </summary>
		Int32 GetRawData(ApplicationDALCriteria crits, Int32 itemCount, Int32 startIndex, out DataTable result);
		DateTime LastDataUpdated { get; }
	}
}
