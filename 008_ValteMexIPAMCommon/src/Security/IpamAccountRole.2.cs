/*
 * Parses and prints role strings of the form owner:roles:groupIds, with roles and group ids each
 * separated by '|'. Serialize writes the owner and the roles as numbers but leaves out the group
 * ids.
 */
using System;
using System.Linq;

namespace ValteMex.IPAM.Common.Security
{
    public class IpamAccountRole

    {
        public string Owner { get; set; }

        public AccountRole[] InRoles { get; set; }

        public int[] GroupIds { get; set; }



        public static IpamAccountRole DeSerialize(string role)
        {

            // "IPAM:ReadOnly|Operator:3|7" yields Owner IPAM, roles ReadOnly and Operator, and
            // GroupIds 3 and 7.
            var splitString = role.Split(new[] { ':' });
            // A string with no colon gives a role whose Owner, InRoles and GroupIds are all null.
            if (splitString.Length < 2)
            {
                //invalid format 
                return new IpamAccountRole();
            }


            // Roles and group ids are parsed only for the IPAM owner; any other owner gets null
            // InRoles and GroupIds.
            if (splitString[0] != "IPAM")
            {
                return new IpamAccountRole
                {
                    Owner = splitString[0]
                };
            }
            string[] roleStrings = splitString[1].Split(new[] { '|' });
            AccountRole[] roles = roleStrings.Select(ConvertStringToRole).ToArray();

            if (splitString.Length > 2)
            {
                var groupidString = splitString[2];
                var groupids = groupidString.Split(new[] { '|' }).Select(int.Parse).ToArray();

                return new IpamAccountRole
                {
                    Owner = splitString[0],
                    InRoles = roles,
                    GroupIds = groupids,
                };
            }



            return new IpamAccountRole
            {
                Owner = splitString[0],
                InRoles = roles,
                GroupIds = new int[0]
            };
        }


        public string Serialize()
        {
            // ReadOnly and Operator serialize as "IPAM:1|2"; TrimStart drops the '|' that the
            // empty Aggregate seed leaves in front.
            return Owner + ":" + InRoles.Select(r => (int) r).Aggregate("", (current, val) => current + "|" + val).TrimStart(new[] { '|' });
        }

        public string ToPrettyPrint()
        {
           return InRoles.Aggregate("", (current, next) => current + "|" + ConvertRoleToString(next)).TrimStart(new[] { '|' });
        }


        private static AccountRole ConvertStringToRole(string s)
        {
            AccountRole result;
            // Enum.TryParse accepts names or numbers, so "2" parses as Operator and a number with
            // no member keeps its value; other text becomes NoAccess.
            if (Enum.TryParse(s, out result))
            {
                return result;
            }
            return AccountRole.NoAccess;

        }

        private static string ConvertRoleToString(AccountRole r)
        {
            // Numbers with no named member print as NoAccess.
            if (!Enum.IsDefined(typeof(AccountRole), r))
            {
                return AccountRole.NoAccess.ToString();
            }
            return r.ToString();
        }

        
    }
}
