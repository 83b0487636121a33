/*
 * Builds an autonomous-system conversation object from a key shaped like
 * "NSC:<id1>-<id2>;<filters>". It resolves both AS numbers to names and parses the filter part
 * into a filter collection. The conversation's ID, display name and unfiltered key are built from
 * those values. Any parsing failure is logged and rethrown as an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Netflow.Web.Reporting.ReportingDAL;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Orion.Web;

namespace ValteMex.Netflow.Web
{
    public class NetflowASConv : NetflowObject
    {
        private static readonly Log _log = new Log();

        private readonly int _ASID1;
        private readonly int _ASID2;

        private readonly string _ASName1;
        private readonly string _ASName2;

        public NetflowASConv(string netObjectId)
        {
            // Keys without the prefix are rejected before any parsing starts.
            if (netObjectId.StartsWith("NSC:"))
            {
                NetObjectID = netObjectId;

                try
                {
                    _filters = FiltersHelper.CreateFilterCollection(netObjectId.Substring(netObjectId.IndexOf(";") + 1));

                    // A key with no ';' makes IndexOf return -1, so this Substring throws, and the
                    // catch turns that into an ArgumentException.
                    string objID = netObjectId.Substring(0, netObjectId.IndexOf(";"));
                    string pattern = @"^NSC:\d+[-]\d+$";

                    // The regex requires two digit runs joined by one hyphen: "NSC:100-200"
                    // becomes "100-200", giving IDs 100 and 200. A digit run too large for an int
                    // still makes Convert throw an OverflowException, which is caught below.
                    if (System.Text.RegularExpressions.Regex.IsMatch(objID, pattern))
                    {
                        objID = objID.Substring(4);

                        _ASID1 = Convert.ToInt32(objID.Substring(0, objID.IndexOf("-")));
                        _ASID2 = Convert.ToInt32(objID.Substring(objID.IndexOf("-") + 1));

                        _ASName1 = ValteMex.Netflow.Reporting.ReportingDAL.AutonomousSystemDAL.GetAutonomousSystemName(_ASID1);
                        _ASName2 = ValteMex.Netflow.Reporting.ReportingDAL.AutonomousSystemDAL.GetAutonomousSystemName(_ASID2);

                        _filters = FiltersHelper.CreateFilterCollection(netObjectId.Substring(1));
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("Failure parsing NetflowASConversation key: " + netObjectId, ex);
                    throw new ArgumentException("Failure parsing NetObject key.", ex);
                }
            }
            else
            {
                throw new ArgumentException("Cannot construct a NetflowASConversation from a key that does not begin with \"NC:\".");
            }
        }

        public string ASConvID
        {
            get
            {
                return _ASID1 + "-" + _ASID2;
            }
        }
        public string ASConvByNames
        {
            get
            {
                return _ASName1 + " - " + _ASName2;
            }
        }

        public override string UnfilteredNetObjectID
        {
            get
            {
                // For IDs 100 and 200 this yields "NSC:100-200;" followed by the source filter's
                // ID, with any doubled ';' collapsed. The source filter must implement
                // INetflowFilter, or the cast gives null.
                return string.Format("NSC:{0};{1}", ASConvID, (Filters.NetflowSource as INetflowFilter).FilterID).Replace(";;", ";");
            }
        }

        public override string Name
        {
            get { return ASConvByNames; }
        }

        public static string GetIconPath()
        {
            return IconPathHelper.VerifyIconPath("/NetPerfMon/images/Conversations/{0}", "default");
        }

        public static IEnumerable<NetObject> GetAllObjects()
        {
            // Returns a new empty list, so enumerating all objects of this type yields nothing.
            return new List<NetObject>(); 
        }

        public static NetObject GetPreviewObject(Limitation viewLim)
        {
            // PreviewDAL supplies the preview key for the given limitation, and NetObjectFactory
            // turns that key into the object.
            return NetObjectFactory.Create(PreviewDAL.GetPreviewASConv(viewLim));
        }

        public override bool IsDirectional
        {
            get
            {
                return false;
            }
        }
    }
}
