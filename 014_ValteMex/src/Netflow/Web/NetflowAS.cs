using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web
{
    /// <summary>
    /// A <see cref="NetflowObject"/> representing an observed Autonomous System.
    /// </summary>
    public class NetflowAS : NetflowObject
    {
        private static readonly Log _log = new Log();
        private readonly int _asNumber;
        private readonly string _asName;

        /// <summary>
        ///  Initializes a new instance of the <see cref="NetflowAS"/> class.
        /// </summary>
        /// <param name="netObjectId">The <see cref="ValteMex.Orion.Web.NetObject.NetObjectID"/> to build this object from.</param>
        /// <exception cref="System.ArgumentException">Thrown when netObjectId could not be parsed into an AS NetObject.</exception>
        public NetflowAS(string netObjectId)
        {
            // The key must start with "NS:", followed by the AS number and then optional filter
            // text.
            if (netObjectId.StartsWith("NS:"))
            {
                NetObjectID = netObjectId;
                try
                {
                    string pattern = @"^NS:\d+";
                    Regex r = new Regex(pattern);
                    string _as = r.Match(netObjectId).Value;

                    // Skips the "NS:" prefix; when no digits follow, the empty match makes
                    // Substring throw, and the catch turns that into an ArgumentException.
                    _asNumber = Convert.ToInt32(_as.Substring(3));
                    _asName = ValteMex.Netflow.Reporting.ReportingDAL.AutonomousSystemDAL.GetAutonomousSystemName(_asNumber);
                    // The key is passed without its first character when building filters.
                    _filters = Reporting.Filters.FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
                }
                catch (Exception e)
                {
                    // Every failure during parsing, including the name lookup, is logged and
                    // rethrown as ArgumentException with the cause kept as inner exception.
                    _log.Error("Failure parsing NetflowAS key: " + netObjectId, e);
                    throw new ArgumentException("Failure parsing NetObject key.", e);
                }
            }
            else
            {
                throw new ArgumentException("Cannot construct a NetflowAS from a key that does not begin with \"NC:\".");
            }
        }

        /// <summary>
        /// Gets the unfiltered <see cref="ValteMex.Orion.Web.NetObject.NetObjectID"/> for this <see cref="NetflowAS"/> (Does not include Filters).
        /// </summary>
        /// <value>The unfiltered <see cref="ValteMex.Orion.Web.NetObject.NetObjectID"/> for this <see cref="NetflowAS"/>.</value>
        public override string UnfilteredNetObjectID
        {
            get
            {
                // When the source filter id is empty, the doubled separator is collapsed, for
                // example "NS:123;;" becomes "NS:123;".
                return String.Format("NS:{0};{1}",_asNumber,((ValteMex.Netflow.Reporting.Common.Filters.INetflowFilter)Filters.NetflowSource).FilterID).Replace(";;",";");
            }
        }

        /// <summary>
        /// Gets the name for this object instance.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return _asName;
            }
        }

        /// <summary>
        /// Gets the name of the AS.
        /// </summary>
        /// <value>The name of the AS.</value>
        public string ASName
        {
            get
            {
                return _asName;
            }
        }

        /// <summary>
        /// Gets the Autonomous System number.
        /// </summary>
        /// <value>The AS number.</value>
        public int ASNumber
        {
            get
            {
                return _asNumber;
            }
        }

        /// <summary>
        /// Gets the ASs registration date.
        /// </summary>
        /// <value>The AS registration date.</value>
        public string ASRegistrationDate
        {
            get
            {
                // This property and the next two query the database on every read, without
                // caching.
                return ValteMex.Netflow.Web.Reporting.ReportingDAL.AutonomousSystemDAL.GetAsRegistrationDate(_asNumber);
            }
        }

        /// <summary>
        /// Gets the ASs organization.
        /// </summary>
        /// <value>The AS organization.</value>
        public string ASOrganization
        {
            get
            {
                return ValteMex.Netflow.Web.Reporting.ReportingDAL.AutonomousSystemDAL.GetAsOrganization(_asNumber);
            }
        }

        /// <summary>
        /// Gets the date that the AS was last updated.
        /// </summary>
        /// <value>The last updated date</value>
        public string ASLastUpdated
        {
            get
            {
                return ValteMex.Netflow.Web.Reporting.ReportingDAL.AutonomousSystemDAL.GetAsLastUpdated(_asNumber);
            }
        }

        /// <summary>
        /// Gets the icon path for an AS.
        /// </summary>
        /// <param name="img">not used by NetflowAS class.</param>
        /// <returns>The path of the default AS icon</returns>
        public static string GetIconPath(int img)
        {
            const string strPath = "/Orion/TrafficAnalysis/images/AS/default.gif";
            return strPath;
        }

        /// <summary>
        /// Retrieves all registered NetObjects. Not supported with NetflowAS.
        /// </summary>
        /// <returns>Empty List</returns>
        public static IEnumerable<ValteMex.Orion.Web.NetObject> GetAllObjects()
        {
            // AS objects can't be listed, so this always returns an empty list.
            return new List<ValteMex.Orion.Web.NetObject>();
        }

        /// <summary>
        /// Gets a <see cref="ValteMex.Orion.Web.NetObject"/> suitable for use in Preview rendering.
        /// </summary>
        /// <param name="viewLim">The limitation for which to find an appropriate Preview object.</param>
        /// <returns>The NetObject of a preview autonomous system</returns>
        public new static ValteMex.Orion.Web.NetObject GetPreviewObject(ValteMex.Orion.Web.Limitation viewLim)
        {
            return ValteMex.Orion.Web.NetObjectFactory.Create(Web.DAL.PreviewDAL.GetPreviewAutonomous(viewLim));
        }

        /// <summary>
        /// returns boolean value whether netflow object has different values of Avg. Rate for Inbound and Outbound traffic 
        /// </summary>
        /// <returns>True</returns>
        public override bool IsDirectional
        {
            get
            {
                // AS traffic always has separate inbound and outbound rates.
                return true;
            }
        }
    }
}
