using System;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.NetFlow
{
	public interface IApplicationsDAL
	{
        ApplicationsInfoBag GetApplicationPortsCollection(bool enabledOnly);

        /// <summary>
        /// Fetches the Groups-specific information from the db
        /// </summary>
        ApplicationGroupsCollection GetApplicationGroupsCollection(bool enabledOnly);

        /// <summary>
        /// Gets the Application for given ApplicationID
        /// </summary>
        bool GetApplication(int appID, out Application app);

        /// <summary>
        /// Gets the Application for given MapTo ID
        /// </summary>
        bool GetApplication(int mapTo, bool TCP, bool UDP, out Application app);

        /// <summary>
        /// Deletes the given Application.
        /// </summary>
        void DeleteApplication(int appID);

        /// <summary>
        /// Returns the number of active(enabled) applications
        /// </summary>
        int EnabledCount();

        /// <summary>
        /// Returns the number of active(enabled) ports
        /// </summary>
        int EnabledPortsCount();

        void SinglePortAppInfo(out int appCount, out int portsMonitored);
        void MultiPortAppInfo(out int appCount, out int portsMonitored);

        /// <summary>
        /// onlyEnabled limits the counts to enabled applications; the overloads without it leave
        /// this to the implementation.
        /// </summary>
        void SinglePortAppInfo(out int appCount, out int portsMonitored, bool onlyEnabled);
        void MultiPortAppInfo(out int appCount, out int portsMonitored, bool onlyEnabled);

        void Enable(int appID, bool enableState);
        void EnableAll(bool enableState);

		void RestoreToDefault();
		bool VerifyApplication(int appID, out ApplicationCollisionsCollection collisions);
        /// <summary>
        /// This overload runs on the caller's connection and transaction, so its reads see that
        /// transaction's uncommitted changes.
        /// </summary>
        bool VerifyApplication(int appID, out ApplicationCollisionsCollection collisions, SqlConnection connection, SqlTransaction transaction);
		void UpdateApplication(Application app);

		/// <summary>
		/// Resolves a single application collision
		/// </summary>
		void ResolveCollision(ApplicationCollisionException ex);

        /// <summary>
        /// Returns the total row count and fills result with up to itemCount rows starting at
        /// startIndex.
        /// </summary>
        int GetRawData(ApplicationDALCriteria crits, int itemCount, int startIndex, out DataTable result);

        DateTime LastDataUpdated { get; }
	}
}
