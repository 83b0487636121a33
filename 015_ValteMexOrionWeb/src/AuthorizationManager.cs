using System;
using System.DirectoryServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web.Security;

using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web
{
	/// <summary>
	/// Manages authorization for Orion users
	/// </summary>
	public static class AuthorizationManager
	{
        private static readonly Log _myLog = new Log();

		/// <summary>
		/// Determines whether the user is authorized
		/// </summary>
		/// <returns>True if the user is allowed to access the website, False otherwise</returns>
        public static bool AuthorizeUser(IIdentity identity)
		{
		    // Authorization calls are serialized on this shared lock.
		    lock (_myLog)
		    {
		        var user = CheckCreateUser(identity);

                if (user == null)
                    return false;

                if (user != null)
                {
                    if (user.IsLockedOut)
                        return false;

                    // ExpirationDate is compared with local time.
                    if (user.ExpirationDate < DateTime.Now)
                        return false;

                    return true;
                }
		    }

		    return false;
		}

        #region Membership

        /// <summary>
        /// Only Windows identities are handled; any other identity, or an exception, gives null.
        /// </summary>
        internal static OrionMembershipUser CheckCreateUser(IIdentity identity)
        {
            lock (_myLog)
            {
                try
                {
                    // Determine the type of IIdentity at runtime
                    if (identity is WindowsIdentity)
                        return WindowsAuthorizationManager.CheckCreateUser(identity as WindowsIdentity);
                }
                catch (Exception e)
                {
                    _myLog.InfoFormat("WindowsAuthorizationManager.CheckCreateUser() failed: {0}", e);
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// Handles Windows-specific (AD and local group) authorization
        /// </summary>
        internal class WindowsAuthorizationManager
        {
            /// <summary>
            /// Resolves the user by name, then by SID re-sync, then through group membership,
            /// creating or refreshing a virtual account as needed.
            /// </summary>
            public static OrionMembershipUser CheckCreateUser(WindowsIdentity identity)
            {
                var user = MembershipAccountDAL.GetUser(identity.Name, "OrionMembershipProvider");

                if (user != null)
                {
                    // If it's a virtual user account that was created based on group membership, check to see that it is still valid
                    if (user.AccountType == OrionMembershipAccountType.LocalGroup_Virtual)
                    {
                        // Check group membership again
                        var foundGroup = CheckGroupMembership(identity.Groups);

                        if (foundGroup != String.Empty)
                        {
                            // We need to check if the current user virtual account needs updating (ex: group membership changed)
                            if (MembershipAccountDAL.CloneGroupAccountToVirtualUser(identity.Name, foundGroup) == 0)
                                return CheckCreateUserComplete(identity, user,
                                                               "Virtual user {0} could not be updated with group information.");
                            return CheckCreateUserComplete(identity, null,
                                                               "Virtual user {0} could not be updated with group information.");
                        }
                        return CheckCreateUserComplete(identity, null, 
                            "Virtual user {0} no longer belongs to a valid group.");
                    }
                    return CheckCreateUserComplete(identity, user, null);
                }

                // We didn't find an entry by name; try again with the SID (it might have changed if the local account on the clients machine was deleted/re-created)
                if (MembershipAccountDAL.UpdateAccountIdOrSid(identity.Name, identity.User.ToString()))
                {
                    return CheckCreateUserComplete(identity, 
                        MembershipAccountDAL.GetUser(identity.Name, "OrionMembershipProvider"), null);
                }
                // If it's not found, no account mapping exists, return false (don't allow the user to login
                // (first check the group(s) they belong to)
                var foundGroup1 = CheckGroupMembership(identity.Groups);
                if (foundGroup1 != String.Empty)
                {
                    // We need to create a new virtual user account for the group authorization
                    if (MembershipAccountDAL.CloneGroupAccountToVirtualUser(identity.Name, 
                        foundGroup1) == 0)
                        return CheckCreateUserComplete(identity,
                            MembershipAccountDAL.GetUser(identity.Name, "OrionMembershipProvider"),
                            "Failed to create virtual user: {0}.");
                    return CheckCreateUserComplete(identity, null,
                        "Failed to create virtual user: {0}.");
                }
                return CheckCreateUserComplete(identity, null, 
                    "User {0} does not belong to a valid group.");
            }

            /// <summary>
            /// A null user logs errorMessage with the identity name and denies access.
            /// </summary>
            private static OrionMembershipUser CheckCreateUserComplete(WindowsIdentity identity, 
                OrionMembershipUser user, string errorMessage)
            {
                if (user != null)
                {
                    // Check if the account needs to be updated now by checking the membership username
                    // (SID not already synced, or SID is out of sync because a local account was updated server-side, allow login, and resync)
                    if (String.IsNullOrEmpty(user.Sid)
                        && MembershipAccountDAL.UpdateAccountIdOrSid(identity.Name, identity.User.ToString()))
                    {
                        user._sid = identity.User.ToString();
                    }

                    var encryptedPassword = MembershipAccountDAL.GetEncryptedPassword(identity.Name);
                    var decryptedPassword = EncryptionHelper.DecryptPassword(encryptedPassword);
                    // Without a readable stored password a random one is set, because the password
                    // change is what records the login date.
                    if (string.IsNullOrEmpty(decryptedPassword))
                    {
                        encryptedPassword = EncryptionHelper.EncryptPassword("0x" + GetRandomNumber().ToString("X"));
                    }

                    // This will update the last login date
                    if (MembershipAccountDAL.ChangePassword(identity.Name, encryptedPassword))
                        return user;

                    return null;
                }

                _myLog.InfoFormat(errorMessage, identity.Name);

                return null;
            }

            private static int GetRandomNumber()
            {
                var bytes = new byte[4];
                using (var rng = new RNGCryptoServiceProvider())
                {
                    rng.GetBytes(bytes);
                }
                // The sign bit is cleared so the value is never negative.
                return BitConverter.ToInt32(bytes, 0) & int.MaxValue;
            }

            /// <summary>
            /// Groups are checked in priority order, so the first configured group the user belongs
            /// to wins; String.Empty means none.
            /// </summary>
            private static string CheckGroupMembership(IdentityReferenceCollection group)
            {
                // Check AccountType (if virtual user) 
                //  and see if they are still a member of a group 
                var groups = MembershipAccountDAL.GetAllGroupsByPriority("OrionMembershipProvider");

                foreach (OrionMembershipUser account in groups)
                {
                    if (!String.IsNullOrEmpty(account.Sid))
                    {
                        // Loop through the groups the user belongs to
                        foreach (IdentityReference r in @group)
                        {
                            try
                            {
                                // Entries that are not SecurityIdentifier are skipped.
                                var i = r as SecurityIdentifier;
                                // sometimes logons are from the local system, not AD logon server
                                if (i != null 
                                    && i.Value.Equals(account.Sid, StringComparison.OrdinalIgnoreCase))
                                    return account.UserName;
                            }
                            catch (Exception eX)
                            {
                                _myLog.ErrorFormat("Exception occurred checking Group membership for SID: {0}. Details: {1}", r.ToString(), eX.ToString());
                            }
                        }
                    }
                    else
                        _myLog.WarnFormat("Warning: Checking Group membership; Account Group '{0}' contained NULL SID.",
                            account.UserName);
                }

                // Return an empty string instead of NULL when no matching group was found
                return String.Empty;
            }
        }
	}
}
