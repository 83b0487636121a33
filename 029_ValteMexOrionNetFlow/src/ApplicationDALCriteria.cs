using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// ApplicationDALCriteria is used to capture selection parameters for DAL calls
    /// </summary>
    public class ApplicationDALCriteria
    {
        /// <summary>
        /// Sorting starts on the default value of AppSortColumn, and the order starts as ascending.
        /// </summary>
        AppSortColumn _sortColumn;
        SortStyle _sortType = SortStyle.Ascending;

        //TCP/UDP, enable/disable, single/multi
        bool _includeTCP = true;
        /// <summary>
        /// All six include flags start true, so a new criteria object filters nothing out by
        /// protocol, state or port count.
        /// </summary>
        bool _includeUDP = true;
        bool _includeDisabled = true;
        bool _includeEnabled = true;
        bool _includeSingle = true;
        bool _includeMulti = true;
        /// <summary>
        /// These three start false, so the key, the full name and the unmonitored-traffic
        /// application are left out unless asked for.
        /// </summary>
        bool _includeAppKey;
        bool _includeFullAppName;
        bool _includeUnmonitoredTraffic;
        string _searchStr; // match name or partial on the protocol number (port number here)
        
        /// <summary>
        /// Returns/sets the requested sort type for the data list
        /// </summary>
        /// <value>AppSortColumn</value>
        public AppSortColumn SortColumn { get { return _sortColumn; } set { _sortColumn = value; } }

        /// <summary>
        /// Returns/sets the requested sort direction for the data list
        /// </summary>
        /// <value>AppSortType</value>
        public SortStyle SortType { get { return _sortType; } set { _sortType = value; } }

        /// <summary>
        /// Include TCP protocol data in the list (true) or omit it (false)
        /// </summary>
        /// <value><c>TRUE</c> to include; <c>FALSE</c> to omit</value>
        /// <remarks><p>Conflicts are automagically handled</p>
        /// <p>Either TCP or UDP MUST be included</p>
        /// <p>Setting BOTH to FALSE will result in this value being set TRUE</p>
        /// <example>For example<br />
        /// IncludeUDP = TRUE, IncludeTCP = FALSE - SetIncludeTCP(FALSE) will do nothing</example></remarks>
        public bool IncludeTCP
        {
            get { return _includeTCP; }
            set
            {
                // The new value is stored first and only then is the pair checked, so turning TCP
                // off while UDP is already off turns UDP back on and leaves TCP off. At least one
                // protocol stays included.
                _includeTCP = value;
                if (!IncludeTCP && !IncludeUDP) //if both to be omitted, reset to include
                    _includeUDP = true;
            }
        }

        /// <summary>
        /// Include UDP protocol data in the list (true) or omit it (false)
        /// </summary>
        /// <value>TRUE to include; FALSE to omit</value>
        /// <remarks><p>Conflicts are automagically handled</p>
        /// <p>Either TCP or UDP MUST be included</p>
        /// <p>Setting BOTH to FALSE will result in this value being set TRUE</p>
        /// <example>For example<br />
        /// IncludeUDP = TRUE, IncludeTCP = FALSE - SetIncludeTCP(FALSE) will do nothing</example></remarks>
        public bool IncludeUDP
        {
            get { return _includeUDP; }
            set
            {
                // This mirrors IncludeTCP. Turning UDP off while TCP is off turns TCP back on, so
                // the pair never ends up both false.
                _includeUDP = value;
                if (!IncludeTCP && !IncludeUDP) //if both to be omitted, reset to include
                    _includeTCP = true;
            }
        }

        /// <summary>
        /// Include disabled port data in the list (true) or omit it (false)
        /// </summary>
        /// <value>TRUE to include; FALSE to omit</value>
        /// <remarks><p>Conflicts are automagically handled</p>
        /// <p>Either Disabled or Enabled MUST be included</p>
        /// <p>Setting BOTH to FALSE will result in this value being set TRUE</p>
        /// <example>For example<br />
        /// IncludeEnabled = TRUE, IncludeDisabled = FALSE - SetIncludeDisabled(FALSE) will do nothing</example></remarks>
        public bool IncludeDisabled
        {
            get { return _includeDisabled; }
            set
            {
                // The enabled/disabled pair keeps the same rule: after this assignment at least
                // one of the two is true.
                _includeDisabled = value;
                if (!IncludeEnabled && !IncludeDisabled) //if both to be omitted, reset to include
                    _includeEnabled = true;
            }
        }

        /// <summary>
        /// Include enabled port data in the list (true) or omit it (false)
        /// </summary>
        /// <value>TRUE to include; FALSE to omit</value>
        /// <remarks><p>Conflicts are automagically handled</p>
        /// <p>Either Disabled or Enabled MUST be included</p>
        /// <p>Setting BOTH to FALSE will result in this value being set TRUE</p>
        /// <example>For example<br />
        /// IncludeEnabled = TRUE, IncludeDisabled = FALSE - SetIncludeDisabled(FALSE) will do nothing</example></remarks>
        public bool IncludeEnabled
        {
            get { return _includeEnabled; }
            set
            {
                // Turning Enabled off while Disabled is off turns Disabled back on rather than
                // rejecting the value.
                _includeEnabled = value;
                if (!IncludeEnabled && !IncludeDisabled) //if both to be omitted, reset to include
                    _includeDisabled = true;
            }
        }

        /// <summary>
        /// Include single port apps in the list (true) or omit them (false)
        /// </summary>
        /// <value>TRUE to include; FALSE to omit</value>
        public bool SinglePort
        {
            // Unlike the pairs above, SinglePort and MultiPort have no guard, so both can be false
            // at once.
            get { return _includeSingle; }
            set { _includeSingle = value; }
        }

        /// <summary>
        /// Include multi port apps in the list (true) or omit them (false)
        /// </summary>
        /// <value>TRUE to include; FALSE to omit</value>
        public bool MultiPort
        {
            get { return _includeMulti; }
            set { _includeMulti = value; }
        }

        /// <summary>
        /// Returns/sets a string to match app or port names against
        /// </summary>
        /// <value>The search string</value>
        public string SearchString
        {
            // No check is made here, so a null or empty search string is passed on unchanged.
            get { return _searchStr; }
            set { _searchStr = value; }
        }

        /// <summary>
        /// Gets or sets the search IP address group id.
        /// </summary>
        /// <value>The search IP address group id</value>
        public Nullable<int> SearchIPGroupID { get; set; }

        /// <summary>
        /// Returns/sets whether to include the AppKey in the results.
        /// </summary>
        /// <value><c>IncludeAppKey</c></value>
        public bool IncludeAppKey
        {
            get { return _includeAppKey; }
            set { _includeAppKey = value; }
        }        

        /// <summary>
        /// Returns/sets whether to include the full application name with port info in the results.
        /// </summary>
        /// <value><c>IncludeFullAppName</c></value>
        public bool IncludeFullAppName
        {
            get { return _includeFullAppName; }
            set { _includeFullAppName = value; }
        }        

        /// <summary>
        /// Returns/sets whether to include the Application representing unmonitored traffic.
        /// </summary>
        /// <value><c>IncludeUnmonitoredTraffic</c></value>
        public bool IncludeUnmonitoredTraffic
        {
            get { return _includeUnmonitoredTraffic; }
            set { _includeUnmonitoredTraffic = value; }
        }        
    }
}
