/*
 * Checks IpamAccountRole's text form and role-name parsing, and the role hierarchy from
 * IpamPrincipal.ExpandPrincipalRoles. It also checks how IsInRole matches a required-role text
 * against the principal's expanded roles or, when groups are named, against roles returned by a
 * group lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using ValteMex.IPAM.Common.Security;
using Xunit;

namespace ValteMex.Tests.IPAM.Common
{
    public class AccountRoleTests
    {
        [Fact]
        public void Serialize_WritesRolesAndDistinctGroups_AndDeSerializeReadsThemBack()
        {
            // Group 3 is given twice but written once, and the roles keep their order.
            var role = new IpamAccountRole("IPAM", new[] { AccountRole.Operator, AccountRole.ReadOnly }, new[] { 3, 3, 7 });
            string text = role.Serialize();
            Assert.Equal("{owner: ['IPAM'], roles: ['Operator','ReadOnly'], groups: ['3','7']}", text);

            var back = IpamAccountRole.DeSerialize(text);
            Assert.Equal(new[] { AccountRole.Operator, AccountRole.ReadOnly }, back.InRoles);
            Assert.Equal(new[] { 3, 7 }, back.GroupIds);
            Assert.Empty(IpamAccountRole.DeSerialize(new IpamAccountRole(new AccountRole[0]).Serialize()).InRoles);
        }

        /// <summary>
        /// Names must match exactly, case included, with or without the IPAM. prefix.
        /// </summary>
        [Theory]
        [InlineData("IPAM.PowerUser", AccountRole.PowerUser)]
        [InlineData("SiteAdmin", AccountRole.SiteAdmin)]
        [InlineData("poweruser", AccountRole.Unknown)]
        [InlineData("Admin", AccountRole.Unknown)]
        [InlineData("", AccountRole.Unknown)]
        public void ParseRole_AcceptsExactNames(string text, AccountRole expected)
        {
            Assert.Equal(expected, IpamAccountRole.ParseRole(text));
        }

        /// <summary>
        /// A role expands to itself, the roles below it and Any; NoAccess stays alone, and Any
        /// expands to nothing.
        /// </summary>
        [Theory]
        [InlineData(AccountRole.SiteAdmin, "SiteAdmin,PowerUser,Operator,ReadOnly,Any")]
        [InlineData(AccountRole.Guest, "Guest,ReadOnly,Any")]
        [InlineData(AccountRole.NoAccess, "NoAccess")]
        [InlineData(AccountRole.Any, "")]
        public void ExpandPrincipalRoles_FollowsTheHierarchy(AccountRole role, string expected)
        {
            Assert.Equal(expected, string.Join(",", IpamPrincipal.ExpandPrincipalRoles(role)));
        }

        /// <summary>
        /// Null requires nothing, and listing several roles passes if the principal holds any one
        /// of them. PowerUser alone fails for an Operator but passes once group 5 is named and the
        /// lookup returns PowerUser; SiteAdmin still fails.
        /// </summary>
        [Theory]
        [InlineData(null, true)]
        [InlineData("{owner: ['IPAM'], roles: ['ReadOnly']}", true)]
        [InlineData("{owner: ['IPAM'], roles: ['PowerUser','Operator']}", true)]
        [InlineData("{owner: ['IPAM'], roles: ['PowerUser']}", false)]
        [InlineData("{owner: ['IPAM'], roles: ['PowerUser'], groups: ['5']}", true)]
        [InlineData("{owner: ['IPAM'], roles: ['SiteAdmin'], groups: ['5']}", false)]
        public void IsInRole_ChecksExpandedOrGroupRoles(string required, bool expected)
        {
            int[] askedGroups = null;
            // The principal is an Operator; the lookup records the groups it is asked about and
            // answers PowerUser.
            var principal = new IpamPrincipal(new GenericIdentity("alice"), AccountRole.Operator,
                (identity, groups) => { askedGroups = groups; return new[] { AccountRole.PowerUser }; });

            Assert.Equal(expected, principal.IsInRole(required));
            // The lookup is called, with group 5, only when the requirement names groups.
            Assert.Equal(required != null && required.Contains("groups") ? new[] { 5 } : null, askedGroups);
        }
    }
}
