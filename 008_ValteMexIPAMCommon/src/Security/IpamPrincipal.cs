/*
 * Principal that answers role checks against role strings parsed by IpamAccountRole. The single
 * role given at construction is expanded into the set of roles it implies. A request naming group
 * ids is checked instead against the roles GroupRolesProvider returns for the identity and those
 * groups. A request passes when any role it lists is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;


namespace ValteMex.IPAM.Common.Security
{
    public class IpamPrincipal : IPrincipal
    {
        #region Properties

        public IIdentity Identity { get; private set; }

        public AccountRole[] Roles { get; private set; }

        public Func<IIdentity, int[], IEnumerable<AccountRole>> GroupRolesProvider { get; private set; }

        #endregion

        #region Constructor

        public IpamPrincipal(IIdentity identity, AccountRole role, Func<IIdentity, int[], IEnumerable<AccountRole>> groupRolesProvider)
        {
            if (identity == null)
                throw new ArgumentNullException("identity");
            if (groupRolesProvider == null)
                throw new ArgumentNullException("groupRolesProvider");

            Identity = identity;
            Roles = ExpandPrincipalRoles(role).ToArray();
            GroupRolesProvider = groupRolesProvider;
        }

        #endregion

        #region IPrincipal Members

        public bool IsInRole(string role)
        {
            // An empty or null role string passes every check.
            if (string.IsNullOrEmpty(role)) // no roles was specified
                return true;
            
            var userRole = IpamAccountRole.DeSerialize(role);
            
            return IsInRole(userRole);
        }

        public bool IsInRole(IpamAccountRole userRole)
        {
            if (userRole == null) // no roles was specified
                return true;
            
            // A malformed string parses with a null Owner, so it fails here too.
            if (userRole.Owner != "IPAM")
            {
                return false;
            }
            //check roles
            if (userRole.GroupIds.Length > 0)
            {
                // Roles the provider returns for these groups are used in place of the principal's
                // own Roles.
                var groupRoles = GroupRolesProvider(Identity, userRole.GroupIds);
                return UserInRole(userRole, groupRoles);
            }


            return UserInRole(userRole, Roles);
        }

        #endregion

        #region Private helper methods

        public static AccountRole[] ExpandPrincipalRoles(AccountRole role)
        {
            var roleResult = new List<AccountRole>();


            // Each higher role falls through to those below it: SiteAdmin yields SiteAdmin,
            // PowerUser, Operator, ReadOnly and Any; Guest yields Guest, ReadOnly and Any;
            // NoAccess yields only NoAccess; Any or an undefined value yields an empty array.
            switch (role)
            {
                case AccountRole.SiteAdmin:
                    roleResult.Add(AccountRole.SiteAdmin);
                    goto case AccountRole.PowerUser;
                case AccountRole.PowerUser:
                    roleResult.Add(AccountRole.PowerUser);
                    goto case AccountRole.Operator;
                case AccountRole.Operator:
                    roleResult.Add(AccountRole.Operator);
                    goto case AccountRole.ReadOnly;
                case AccountRole.Guest:
                    roleResult.Add(AccountRole.Guest);
                    goto case AccountRole.ReadOnly;
                case AccountRole.NoAccess:
                    roleResult.Add(AccountRole.NoAccess);
                    break;
                case AccountRole.ReadOnly:
                    roleResult.Add(AccountRole.ReadOnly);
                    roleResult.Add(AccountRole.Any);
                    break;
            }

            return roleResult.ToArray();
        }

        

        public static bool UserInRole(IpamAccountRole userRole, IEnumerable<AccountRole> roleList)
        {
            // True when any requested role appears in roleList, so with the principal's own Roles
            // a request for Any passes for one built from ReadOnly, Operator, PowerUser, SiteAdmin
            // or Guest.
            return userRole.InRoles.Any(inRole => roleList.Any(role => role == inRole));
        }

        #endregion

    }
}
