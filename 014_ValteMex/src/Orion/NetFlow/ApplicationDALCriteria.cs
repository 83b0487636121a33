/*
 * Carries the options for an application query: sort column and direction, which protocol,
 * port-count and enabled-state groups to include, plus optional search text and IP group.
 * Everything is included by default except unmonitored traffic, the application key and the full
 * name. The paired setters keep at least one member of each pair switched on.
 */
using System.Web.UI.WebControls;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Netflow.Contracts;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.Reporting.SQL;
using ValteMex.Orion.Web;

namespace ValteMex.Orion.NetFlow
{
    public class ApplicationDALCriteria
    {
        private AppSortColumn _sortColumn;
              
        /// <summary>
        /// Ascending is the default order, and SortColumn starts at its enum's default value.
        /// </summary>
        private SortStyle _sortType = SortStyle.Ascending;

        private bool _includeAppKey = false;
        private bool _includeFullAppName = false;

        private bool _includeTCP = true, _includeUDP = true, _includeDisabled = true, _includeEnabled = true, _includeSingle = true, _includeMulti = true, _includeUnmonitoredTraffic = false;

        private string _searchStr = null;
        
      
        public bool IncludeUnmonitoredTraffic { get { return _includeUnmonitoredTraffic; } set { _includeUnmonitoredTraffic = value; } }
        public bool IncludeFullAppName { get { return _includeFullAppName; } set { _includeFullAppName= value; } }
        public bool IncludeAppKey { get { return _includeAppKey; } set { _includeAppKey = value; } }
        public bool SinglePort { get { return _includeSingle; } set { _includeSingle = value; } }
        public bool MultiPort { get { return _includeMulti; } set { _includeMulti = value; } }
        public AppSortColumn SortColumn { get { return _sortColumn; } set { _sortColumn = value; }}
        public SortStyle SortType { get { return _sortType; } set { _sortType = value; } }
        /// <summary>
        /// Turning TCP off while UDP is already off forces UDP back on. For example, setting
        /// IncludeUDP=false and then IncludeTCP=false leaves TCP false and UDP true.
        /// </summary>
        public bool IncludeTCP { get { return _includeTCP; } set { _includeTCP = value; if (!IncludeTCP && !IncludeUDP) { _includeUDP = true; } } }
        public bool IncludeUDP { get { return _includeUDP; } set { _includeUDP = value; if (!IncludeTCP && !IncludeUDP) { _includeTCP = true; } } }
        /// <summary>
        /// The enabled pair follows the same rule: the last one cleared stays off, and the other is
        /// switched back on.
        /// </summary>
        public bool IncludeDisabled { get { return _includeDisabled; } set { _includeDisabled = value; if (!IncludeEnabled && !IncludeDisabled) { _includeEnabled = true; } } }
        public bool IncludeEnabled { get { return _includeEnabled; } set { _includeEnabled = value; if (!IncludeEnabled && !IncludeDisabled) { _includeDisabled = true; } } }
        public string SearchString { get { return _searchStr; } set { _searchStr = value; } }
        public int? SearchIPGroupID { get; set; }
    }
}
