/*
 * Defines the search types offered by the traffic-analysis search and the URLs each one produces.
 * GetAllDefinitions builds a fresh list of seven definitions on every call, two application-based
 * and five endpoint-based, and GetDefinitionById picks one of them by Id. A definition formats the
 * search-results URL, and for each bound result item it reads a key and a display value through
 * DataBinder.Eval, using the "Id" and "Name" members. It inserts the key into the detail and
 * summary link templates that each subclass assigns in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Web.Search
{
    public abstract class SearchDefinition
    {
        private readonly string id;
        private readonly string name;
        private readonly bool surroundWithWildcard;
        
        /// <summary>
        /// {0} is the search string, {1} the definition Id and {2} the time period; string.Format
        /// inserts them unchanged.
        /// </summary>
        private const string SearchUrlTemplate = "/Orion/TrafficAnalysis/Search/SearchResults.aspx?SearchStr={0}&SearchBy={1}&T={2}";
        /// <summary>
        /// Names of the members that DataBinder.Eval reads from each data item; the base
        /// constructor sets them to "Id" and "Name".
        /// </summary>
        protected string keyName;
        protected string displayMember;
        protected string detailLinkTemplate;
        protected string summaryLinkTemplate;

        public static SearchDefinition GetDefinitionById(string id)
        {
            // Both null and empty ids raise ArgumentNullException.
            if (string.IsNullOrEmpty(id)) 
                throw new ArgumentNullException("id");

            // The == comparison is ordinal and case-sensitive, so "port" does not match "Port" and
            // ends in the InvalidOperationException below.
            var result = GetAllDefinitions().FirstOrDefault(definition => definition.Id == id);

            if (result == null)
                throw new InvalidOperationException("Unknown search defintion.");

            return result;
        }

        public static IEnumerable<SearchDefinition> GetAllDefinitions()
        {
            // The third argument becomes SurroundWithWildcard: false for Port and IPAddress, true
            // for the other five.
            return new List<SearchDefinition>
            {
                    new ApplicationSearchDefinition("AppName", Resources.NTALIBCODE_VB1_1, true),
                    new ApplicationSearchDefinition("Port", Resources.NTALIBCODE_VB1_2, false),
                    new EndpointSearchDefinition("Country", Resources.NTALIBCODE_VB1_3, true),
                    new EndpointSearchDefinition("Domain", Resources.NTALIBCODE_VB1_4, true),
                    new EndpointSearchDefinition("Hostname", Resources.NTALIBCODE_VB1_5, true),
                    new EndpointSearchDefinition("IPAddress", Resources.NTALIBCODE_VB1_6, false),
                    new EndpointSearchDefinition("IPAddressGroupName", Resources.NTALIBCODE_VB1_7, true),
            };
        }
        
        protected SearchDefinition(string id, string name, bool surroundWithWildcard)
        {
            this.id = id;
            this.name = name;
            this.surroundWithWildcard = surroundWithWildcard;
            this.keyName = "Id";
            this.displayMember = "Name";
        }

        public string Id
        {
            get { return this.id; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public bool SurroundWithWildcard
        {
            get { return surroundWithWildcard; }
        }

        public string GetSearchUrl(string searchString, string timePeriod)
        {
            if (string.IsNullOrEmpty(searchString))
                throw new ArgumentException("searchString must be specified");

            // Example: the AppName definition with search string "http" and period "P" gives
            // SearchResults.aspx?SearchStr=http&SearchBy=AppName&T=P.
            return string.Format(SearchUrlTemplate, searchString, Id, timePeriod);
        }

        public virtual string GetSummaryItemLink(object dataItem, string timePeriod)
        {
            // The period becomes a "T:{period};" fragment only when one is given; otherwise the
            // template's {1} slot is left empty.
            var tpString = string.Empty;
            if (!string.IsNullOrEmpty(timePeriod))
                tpString = string.Format("T:{0};", timePeriod);

            // Example for an application item whose Id is 80 and period "P":
            // SummaryView.aspx?NetObject=NSF:T:P;A:80.
            return string.Format(summaryLinkTemplate, DataBinder.Eval(dataItem, keyName), tpString);            
        }

        public virtual string GetDetailItemLink(object dataItem, string netFlowSource)
        {
            // The source fills the slot after the semicolon, e.g. key 80 and source "S" give
            // NetObject=NA:80;S for an application.
            return string.Format(detailLinkTemplate, DataBinder.Eval(dataItem, keyName), netFlowSource);
        }

        public virtual string GetDisplayName(object dataItem)
        {
            // If the Name member evaluates to null, the ToString call throws
            // NullReferenceException.
            return DataBinder.Eval(dataItem, displayMember).ToString();
        }
    }

    class ApplicationSearchDefinition : SearchDefinition
    {
        /// <summary>
        /// The first argument is stored as the definition's Id (for example "AppName") and the
        /// second as its Name, taken from the resources.
        /// </summary>
        public ApplicationSearchDefinition(string displayName, string searchField, bool surroundWithWildcard)
            : base(displayName, searchField, surroundWithWildcard)
        {
            this.detailLinkTemplate = "/Orion/TrafficAnalysis/NetflowApplicationDetails.aspx?NetObject=NA:{0};{1}";
            this.summaryLinkTemplate = "/Orion/TrafficAnalysis/SummaryView.aspx?NetObject=NSF:{1}A:{0}";
        }
    }

    class EndpointSearchDefinition : SearchDefinition
    {
        public EndpointSearchDefinition(string displayName, string searchField, bool surroundWithWildcard)
            : base(displayName, searchField, surroundWithWildcard)
        {
            this.detailLinkTemplate = "/Orion/TrafficAnalysis/NetFlowEndpointDetails.aspx?NetObject=NE:{0};{1}";
            this.summaryLinkTemplate = "/Orion/TrafficAnalysis/SummaryView.aspx?NetObject=NSF:{1}E:{0}";
        }
    }
}
