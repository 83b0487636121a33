/*
 * Wraps a group member as a NetObject by resolving a snapshot ID to the member's own NetObject.
 * Both constructors end in GetNetstedNetObjectBySnapshotID. That method asks ContainersDAL for the
 * member URI and then for the details URL, builds a "prefix:id" object ID and hands it to
 * NetObjectFactory.Create. Name forwards to that nested object and is empty when any lookup fails
 * and NestedObject stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;

using ValteMex.Orion.Web.DAL;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.Web.Containers
{
    public class GroupMember : NetObject
    {
        #region Variables

        public const string Prefix = @"GM";

        #endregion

        #region Constructors

        public GroupMember(string netObjectId)
        {
            // The ID is upper-cased first, so "gm:12" and "GM:12" both pass; anything other than
            // exactly two colon-separated tokens starting with the GM prefix is rejected.
            string[] tokens = netObjectId.ToUpperInvariant().Split(':');
            if (tokens.Length != 2 || tokens[0] != Prefix)
            {
                throw new ArgumentException(Resources.Containers_NetObjectId_improper_Member_format, "netObjectId");
            }

            int snapshotId = 0;
            // A non-numeric suffix leaves snapshotId at 0, which is then looked up like any other
            // ID.
            int.TryParse(tokens[1], out snapshotId);

            NestedObject = GetNetstedNetObjectBySnapshotID(snapshotId);
        }

        public GroupMember(int id)
        {
            NestedObject = GetNetstedNetObjectBySnapshotID(id);
        }


        private NetObject GetNetstedNetObjectBySnapshotID(int snapshotID)
        {
            ContainersDAL dal = new ContainersDAL();
            string memberUri = dal.GetMemberUriBySnapshotID(snapshotID);

            if (string.IsNullOrEmpty(memberUri))
            {
                return null;
            }

            int memberId = 0;
            string[] tokens = memberUri.Split('=');
            if (tokens == null || tokens.Length < 2)
            {
                return null;
            }

            // The last '='-separated token of the member URI is taken as the member ID;
            // Convert.ToInt32 throws if it is not numeric.
            memberId = Convert.ToInt32(tokens.Last());

            string nodeUri;
            string detailsUrl;
            if (dal.GetDetailsUrlByMemberUri(memberUri, out detailsUrl, out nodeUri))
            {
                DetailsUrl = detailsUrl;

                // The prefix comes from the details URL, not the member URI: for a details URL
                // "x=N:7" and memberId 42, item is "N:7", uriPrefix is "N" and the created ID is
                // "N:42".
                string item = detailsUrl.Split('=')[1];
                string uriPrefix = item.Split(':')[0];
                return NetObjectFactory.Create(string.Format("{0}:{1}", uriPrefix, memberId));
            }

            return null;
        }

        #endregion

        #region Properties

        public override string Name
        {
            get
            {
                if (NestedObject != null)
                {
                    return NestedObject.Name;
                }
                return string.Empty;
            }
        }

        public NetObject NestedObject { get; private set; }

        public string DetailsUrl { get; private set; }

        #endregion

        #region Methods

        public override bool PassesLimitation(Limitation limit)
        {
            return true;
        }
        
        public static IEnumerable<NetObject> GetAllObjects()
        {
            return Enumerable.Empty<NetObject>();
        }
        
        #endregion

        private static Log log = new Log();
    }
}
