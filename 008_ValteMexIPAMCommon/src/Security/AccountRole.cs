/*
 * Account role levels: NoAccess is 0 and the others number 1 to 6 in order.
 */
namespace ValteMex.IPAM.Common.Security
{
        public enum AccountRole
        {
            NoAccess = 0,
            ReadOnly,
            Operator,
            PowerUser,
            SiteAdmin,
            Guest,
            Any,
        }

    }
