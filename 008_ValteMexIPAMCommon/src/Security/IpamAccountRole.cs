/*
 * Holds an account's owner, roles and group ids, and converts them to and from a JSON-like text of
 * the form {owner: [...], roles: [...], groups: [...]}. Serialize writes that form. DeSerialize
 * reads it back with two regular expressions: one finds each key and its bracketed list, the other
 * pulls the quoted values out of a list. Role strings go through ParseRole, which strips an
 * "IPAM." prefix and falls back to a default for undefined names. Group ids that are not integers
 * become -1. The remaining static helpers map a role to a rank number or a display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValteMex.IPAM.Common.Security
{
    public class IpamAccountRole
    {
        public const string IPAM_OWNER = "IPAM";
        /// <summary>
        /// Matches a word key, an optional single whitespace character on each side of the colon,
        /// then a bracketed list; e.g. roles: ['A','B'] gives key "roles" and items 'A','B'.
        /// </summary>
        private static Regex dataFinder = new Regex(@"(?<key>[\w]+)[\s]?:[\s]?[[](?<items>[^]]*)[]]", RegexOptions.ExplicitCapture);
        /// <summary>
        /// Matches one single-quoted value plus any trailing whitespace and comma, so 'A','B'
        /// yields A and then B; a value cannot contain a quote.
        /// </summary>
        private static Regex valueFinder = new Regex(@"'(?<value>[^']*)'[\s]*,?[\s]*", RegexOptions.ExplicitCapture);

        /// <summary>
        /// Anchored at the start and case-insensitive; the unescaped dot matches any one character,
        /// but ParseRole only applies it after an exact "IPAM." prefix check.
        /// </summary>
        private static Regex ipamRemover = new Regex(@"^IPAM.", RegexOptions.IgnoreCase);

        public string Owner { get; private set; }
        public AccountRole[] InRoles { get; private set; }
        public int[] GroupIds { get; private set; }

        public IpamAccountRole(AccountRole inRole)
            : this(IPAM_OWNER, new[] { inRole }, null)
        {
        }

        public IpamAccountRole(AccountRole[] inRoles)
            : this(IPAM_OWNER, inRoles, null)
        {
        }

        /// <summary>
        /// Each role name is mapped through ParseRole, so names that are not defined become
        /// AccountRole.Unknown; the owner is always IPAM_OWNER, and a null group list becomes
        /// empty.
        /// </summary>
        public IpamAccountRole(IEnumerable<string> inRoles, IEnumerable<int> groupIds)
        {
            if (inRoles == null)
                throw new ArgumentNullException("inRoles");

            Owner = IPAM_OWNER;
            InRoles = inRoles.Select(role => ParseRole(role)).ToArray();
            GroupIds = groupIds != null ? groupIds.ToArray() : new int[] { };
        }

        /// <summary>
        /// An empty owner string also raises ArgumentNullException; the inRoles array is stored by
        /// reference.
        /// </summary>
        public IpamAccountRole(string owner, AccountRole[] inRoles, int[] groupIds)
        {
            if (String.IsNullOrEmpty(owner))
                throw new ArgumentNullException("owner");

            if (inRoles == null)
                throw new ArgumentNullException("inRoles");

            Owner = owner;
            InRoles = inRoles;
            GroupIds = groupIds ?? new int[] { };
        }

        public override string ToString()
        {
            return Serialize();
        }

        public string Serialize()
        {
            // Values are joined with ',' between them, and the format adds the outer quotes, so
            // roles SiteAdmin and Operator are written as ['SiteAdmin','Operator'].
            string inRoles = String.Join("','", InRoles.Select(role => role.ToString()).ToArray());
            // Duplicate group ids are written once, while duplicate roles are written as they are.
            string groupIds = String.Join("','", GroupIds.Distinct().Select(id => id.ToString()).ToArray());

            // Doubled braces emit literal { and }; with no groups the output ends with groups:
            // [''].
            return String.Format("{{owner: ['{0}'], roles: ['{1}'], groups: ['{2}']}}", Owner, inRoles, groupIds);
        }

        public static IpamAccountRole DeSerialize(string json)
        {
            string owner = IPAM_OWNER;
            List<AccountRole> inRoles = new List<AccountRole>();
            List<int> groupIds = new List<int>();

            // Keys are compared case-insensitively and unknown keys are ignored; text with no
            // matching key yields an instance with no roles and no groups.
            foreach (Match match in dataFinder.Matches(json))
            {
                string k = match.Groups["key"].Value;
                string i = match.Groups["items"].Value;
                if (k.Equals("Owner", StringComparison.OrdinalIgnoreCase))
                {
                    owner = valueFinder.Match(i).Groups["value"].Value;
                }
                else if (k.Equals("Roles", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (Match m in valueFinder.Matches(i))
                    {
                        string v = m.Groups["value"].Value;
                        // Empty values, such as the one in roles: [''], are skipped instead of
                        // being parsed to Unknown.
                        if (!String.IsNullOrEmpty(v))
                            inRoles.Add(ParseRole(v));
                    }
                }
                else if (k.Equals("Groups", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (Match m in valueFinder.Matches(i))
                    {
                        string v = m.Groups["value"].Value;
                        if (!String.IsNullOrEmpty(v))
                            groupIds.Add(ParseGroupId(v));
                    }
                }
            }

            // Duplicate roles and group ids are dropped before construction.
            return new IpamAccountRole(IPAM_OWNER, inRoles.Distinct().ToArray(), groupIds.Distinct().ToArray());
        }

        public static AccountRole ParseRole(string value)
        {
            return ParseRole(value, AccountRole.Unknown);
        }

        /// <summary>
        /// Returns defRole for null or empty input and for names not defined in AccountRole; e.g.
        /// "IPAM.ReadOnly" is stripped to "ReadOnly" and parses to ReadOnly.
        /// </summary>
        public static AccountRole ParseRole(string value, AccountRole defRole)
        {
            if (String.IsNullOrEmpty(value))
                return defRole;

            if (value.StartsWith("IPAM."))
                value = ipamRemover.Replace(value, string.Empty);

            // Enum.IsDefined with a string is case-sensitive, so "readonly" returns defRole even
            // though the following Parse ignores case.
            if (Enum.IsDefined(typeof(AccountRole), value))
                return (AccountRole)Enum.Parse(typeof(AccountRole), value, true);

            return defRole;
        }

        /// <summary>
        /// Returns -1 for any string that is not a valid Int32, including null, empty and
        /// out-of-range text such as 99999999999.
        /// </summary>
        public static int ParseGroupId(string groupId)
        {
            int gId;
            if (!Int32.TryParse(groupId, out gId))
            {
                gId = -1;
            }

            return gId;
        }

        /// <summary>
        /// Ranks SiteAdmin 4, PowerUser 3, Operator 2, ReadOnly 1 and NoAccess 0, so a role with a
        /// larger number sits higher; any other role gives -1.
        /// </summary>
        public static int AccountRoleToInt(AccountRole role)
        {
            switch (role)
            {
                case AccountRole.SiteAdmin:
                    return 4;
                case AccountRole.PowerUser:
                    return 3;
                case AccountRole.Operator:
                    return 2;
                case AccountRole.ReadOnly:
                    return 1;
                case AccountRole.NoAccess:
                    return 0;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Display labels; SiteAdmin shows as Admin, NoAccess shows as Hide, and any other unlisted
        /// value shows as Unknown.
        /// </summary>
        public static string ToText(AccountRole role)
        {
            switch (role)
            {
                case AccountRole.SiteAdmin:
                    return "Admin";
                case AccountRole.PowerUser:
                    return "Power User";
                case AccountRole.Operator:
                    return "Operator";
                case AccountRole.ReadOnly:
                    return "Read-Only";
                case AccountRole.NoAccess:
                    return "Hide";
                default:
                    return "Unknown";
            }
        }
    }
}
