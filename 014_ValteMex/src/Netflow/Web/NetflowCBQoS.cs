using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Netflow.Web.Reporting.ReportingDAL;
using ValteMex.Orion.Web;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web
{
    public class NetflowCBQoS : NetflowObject
    {
        static readonly Log _log = new Log();

        public NetflowCBQoS(string pNetObjectID)
        {
            string netObjectID = pNetObjectID;

            

            // The ID must start with "CCM:" ignoring case; any other prefix throws
            // ArgumentException.
            if (netObjectID.StartsWith("CCM:", StringComparison.InvariantCultureIgnoreCase))
            {
                this.NetObjectID = netObjectID;

                try
                {
                    string patternCMObjectID = @"^CCM:\d+";
                    // Digits right after the prefix are the policy ID, e.g. "CCM:17;..." gives 17;
                    // no digits makes Substring throw, which is logged and rethrown.
                    this._policyID = Convert.ToInt32(new Regex(patternCMObjectID).Match(netObjectID).Value.Substring(4));
                    // Drops only the first character, so the filter collection receives the rest
                    // of the ID, e.g. "CM:17;...".
                    this._filters = FiltersHelper.CreateFilterCollection(netObjectID.Substring(1));
                }
                catch (Exception e)
                {
                    _log.Error(string.Format("Failed to construct a NetflowCBQoS with NetObjectID \"{0}\": {1}", netObjectID, e.Message), e);
                    throw;
                }
            }
            else
            {
                _log.DebugFormat("Failed to construct a NetflowCBQoS with key \"{0}\".", netObjectID);
                throw new ArgumentException("Cannot construct a NetflowCBQoS from a key that does not begin with \"CCM:\".");
            }
        }

        /// <summary>
        /// Gets the icon path, which is specified in this way for some reason.
        /// </summary>
        public override string IconPath
        {
            get { return GetIconPath("default"); }
        }

        /// <summary>
        /// Gets the icon path, which is specified in this way for some reason.
        /// </summary>
        public static string GetIconPath(string ipAddress)
        {
            return IconPathHelper.VerifyIconPath("/NetPerfMon/images/Endpoints/{0}.gif", ipAddress);
        }

        /// <summary>
        /// Gets the unfiltered object ID for the object.
        /// </summary>
        public override string UnfilteredNetObjectID
        {
            // Rebuilds the ID from the policy ID and the source filter only, dropping any other
            // filters.
            get { return string.Format("CCM:{0};{1}", this._policyID, _filters.NetflowSource.FilterID); }
        }

        /// <summary>
        /// The ID of the CBQoS policy to apply.
        /// </summary>
        public int PolicyID
        {
            get { return _policyID; }
        }

        private readonly int _policyID;

        /// <summary>
        /// The name of the CBQoS policy to apply.
        /// </summary>
        public override string Name
        {
            get { return CBQoSDAL.GetClassName(this.PolicyID); }
        }

        /// <summary>
        /// Used by the chart for preview gadget.
        /// </summary>
        public static NetObject GetPreviewObject(Limitation viewLim)
        {
            return NetObjectFactory.Create(PreviewDAL.GetPreviewCBQoS(viewLim));
        }
        

        /// <summary>
        /// It's not possible to select all CBQoS at this time.
        /// </summary>
        public static IEnumerable<NetObject> GetAllObjects()
        {
            // Always empty, so bulk selection of CBQoS objects yields nothing.
            return new List<NetObject>();
        }

        /// <summary>
        /// CBQoS objects are not directional.
        /// </summary>
        /// <value></value>
        public override bool IsDirectional
        {
            get
            {
                return false;
            }
        }
    }
}
