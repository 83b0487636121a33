/*
 * Holds one dependency and the time it was last cached, and lets the caller ask whether the stored
 * data has gone stale. ShouldUpdate opens a DependenciesDAL on every read and asks it for
 * last-change dates for the dependency id and the group ids. It reports true when any returned
 * date is later than LastUpdateDate. Reading ShouldUpdate never changes LastUpdateDate, so the
 * caller must set the new date after refreshing, or the item will keep reporting true.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Web.DAL;
using System.Data;

namespace ValteMex.Orion.Web.Dependencies
{
    public class DependencyCacheItem
    {
        private string _netObj;
        private int _dependencyId;
        private string _dependencyName;
        private string _dependencyParentUri;
        private string _dependencyChildUri;
        private int _dependencyStatus;
        private string _dependencyType;
        /// <summary>
        /// Starts as an empty list, so GetLastUpdDates receives a list even when neither
        /// constructor sets the group ids.
        /// </summary>
        private IList<int> _groupsIds = new List<int>();
        private DateTime _lastUpdateDate;

        public string NetObject
        {
            get { return _netObj; }
            set { _netObj = value; }
        }

        public int DependencyId
        {
            get { return _dependencyId; }
            set { _dependencyId = value; }
        }

        public string DependencyName
        {
            get { return _dependencyName; }
            set { _dependencyName = value; }
        }

        public string DependencyParentUri
        {
            get { return _dependencyParentUri; }
            set { _dependencyParentUri = value; }
        }

        public string DependencyChildUri
        {
            get { return _dependencyChildUri; }
            set { _dependencyChildUri = value; }
        }

        public int DependencyStatus
        {
            get { return _dependencyStatus; }
            set { _dependencyStatus = value; }
        }

        public string DependencyType
        {
            get { return _dependencyType; }
            set { _dependencyType = value; }
        }

        public IList<int> GroupsIds
        {
            get { return _groupsIds; }
            set { _groupsIds = value; }
        }

        public DateTime LastUpdateDate
        {
            get { return _lastUpdateDate; }
            set { _lastUpdateDate = value; }
        }

        /// <summary>
        /// A null table or no rows gives false. The comparison is strictly later than the stored
        /// date, so an equal timestamp does not count as a change.
        /// </summary>
        public bool ShouldUpdate
        {
            get
            {
                using (DependenciesDAL bl = new DependenciesDAL())
                {
                    DataTable upds = bl.GetLastUpdDates(_dependencyId, _groupsIds);

                    //the upds could be null, probably something was wrong with SWIS
                    if (upds != null)
                        foreach (DataRow row in upds.Rows)
                        {
                            DateTime newLastUpdate;

                            // A DBNull value turns into an empty string, which fails to parse, so
                            // that row is skipped rather than causing an error.
                            if (DateTime.TryParse(row["LastChanged"].ToString(), out newLastUpdate))
                                if (newLastUpdate.CompareTo(_lastUpdateDate) > 0) return true;
                        }
                }
                return false;
            }
        }

        /// <summary>
        /// Name, URIs and type stay null and the status stays 0 unless they are set through the
        /// properties.
        /// </summary>
        public DependencyCacheItem(int dependencyId, string netObj, DateTime lastUpd)
        {
            _dependencyId = dependencyId;
            _netObj = netObj;
            _lastUpdateDate = lastUpd;
        }

        /// <summary>
        /// GroupsIds is not a parameter, so it keeps its empty default until it is assigned.
        /// </summary>
        public DependencyCacheItem(int dependencyId, string dependencyName, string dependencyParentUri, string dependencyChildUri, int dependencyStatus, string dependencyType, string netObj, DateTime lastUpd)
        {
            _dependencyId = dependencyId;
            _dependencyName = dependencyName;
            _dependencyParentUri = dependencyParentUri;
            _dependencyChildUri = dependencyChildUri;
            _dependencyStatus = dependencyStatus;
            _dependencyType = dependencyType;
            _netObj = netObj;
            _lastUpdateDate = lastUpd;
        }
    }
}
