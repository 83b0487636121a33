using System;

namespace ValteMex.Netflow.Web.DALInterfaces
{
    /// <summary>
    /// Defines object used to represent autonomous systems entity.
    /// </summary>
    public class AutonomousSystemItem
    {
        /// <summary>
        /// AS number.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Friendly AS description.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Code of the country that owns AS.
        /// </summary>
        public string CountryCode { get; set; }
        
        /// <summary>
        /// Name of organization that owns the ASN.
        /// </summary>
        public string Organization { get; set; }

        /// <summary>
        /// Date of the last update of AS.
        /// </summary>
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Registration date of AS.
        /// </summary>
        public DateTime RegistrationDate { get; set; }
    }

    /// <summary>
    /// Provides means to query autonomous systems table.
    /// </summary>
    public class AutonomousSystemsDALCriteria
    {
        /// <summary>
        /// Defaults to ascending order by name when the caller sets neither sort property.
        /// </summary>
        private AutonomousSystemSortStyle _sortType = AutonomousSystemSortStyle.Ascending;
        private AutonomousSystemSortColumn _sortColumn = AutonomousSystemSortColumn.Name;
        /// <summary>
        /// Null means no search text has been set.
        /// </summary>
        private string _searchStr;
        
        /// <summary>
        /// Gets or sets entity <see cref="AutonomousSystemSortColumn">column</see> to be used in sorting.
        /// </summary>
        public AutonomousSystemSortColumn SortColumn
        {
            get { return _sortColumn; }
            set { _sortColumn = value; }
        }

        /// <summary>
        /// Gets or sets <see cref="AutonomousSystemSortStyle">sort</see> order.
        /// </summary>
        public AutonomousSystemSortStyle SortType
        {
            get { return _sortType;  }
            set { _sortType = value; }
        }

        /// <summary>
        /// Gets or sets search criteria.
        /// </summary>
        public string SearchString
        {
            get { return _searchStr; }
            set { _searchStr = value; }
        }
    }
}
