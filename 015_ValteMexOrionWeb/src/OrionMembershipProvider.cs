/*
 * Checks logins against stored accounts and hands out plain passwords, reading accounts and
 * encrypted passwords through MembershipAccountDAL and converting them with EncryptionHelper.
 * ValidateUser is the main path: look the user up, reject missing, locked-out or expired accounts,
 * decrypt and compare the password, then write the same encrypted value back and return that
 * write's result. ChangePassword runs ValidateUser on the old password before storing the new one
 * encrypted. Creating, deleting, listing, searching, resetting and unlocking accounts throw
 * NotSupportedException.
 */
using System;
using System.Web.Security;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// The membership provider over the Accounts table that the site's web.config registers as
    /// "OrionMembershipProvider". Accounts are made and managed by the account pages, not through it.
    /// </summary>
    public class OrionMembershipProvider : MembershipProvider
    {
        public const string ProviderName = "OrionMembershipProvider";

        private string _applicationName = "/";

        /// <summary>The plain password of the account, for the services that log in as the web user.</summary>
        public static string GetPassword(string username)
        {
            // Null or empty names throw here; any other name goes straight to the DAL lookup and
            // decryption.
            if (String.IsNullOrEmpty(username))
                throw new ArgumentException("username must not be empty", "username");

            return EncryptionHelper.DecryptPassword(MembershipAccountDAL.GetEncryptedPassword(username));
        }

        public override string GetPassword(string username, string answer)
        {
            // The answer is ignored, consistent with RequiresQuestionAndAnswer returning false.
            return GetPassword(username);
        }

        /// <summary>An enabled, unexpired account whose password matches; a successful login is recorded.</summary>
        public override bool ValidateUser(string username, string password)
        {
            OrionMembershipUser user = MembershipAccountDAL.GetUser(username, Name);
            // A null user means no such account; IsLockedOut is set from a disabled account, and
            // expiry is checked against local time.
            if (user == null || user.IsLockedOut || user.ExpirationDate < DateTime.Now)
                return false;

            // A stored password that cannot be decrypted is unusable: it lets no password in, not even an empty one.
            string encryptedPassword = MembershipAccountDAL.GetEncryptedPassword(username);
            string storedPassword = EncryptionHelper.DecryptPassword(encryptedPassword);
            // Both sides are null-coalesced, so a null stored password and a null or empty entry
            // match; the comparison is ordinal and case-sensitive.
            if ((!String.IsNullOrEmpty(encryptedPassword) && String.IsNullOrEmpty(storedPassword))
                || !String.Equals(storedPassword ?? String.Empty, password ?? String.Empty))
                return false;

            // The unchanged encrypted value is written back, and that write's success, not only
            // the password match, decides the result.
            return MembershipAccountDAL.ChangePassword(username, encryptedPassword);
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            // The && short-circuits, so a wrong old password stores nothing; a right one has
            // already rewritten the old value.
            return ValidateUser(username, oldPassword)
                && MembershipAccountDAL.ChangePassword(username, EncryptionHelper.EncryptPassword(newPassword));
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            // userIsOnline is ignored; the result may be null when no account has that name.
            return MembershipAccountDAL.GetUser(username, Name);
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            // The key is used as the account name; Convert.ToString turns a null key into an empty
            // string.
            return GetUser(Convert.ToString(providerUserKey), userIsOnline);
        }

        /// <summary>
        /// Stored only; no member of this provider reads it, and it defaults to "/".
        /// </summary>
        public override string ApplicationName
        {
            get { return _applicationName; }
            set { _applicationName = value; }
        }

        public override bool EnablePasswordRetrieval { get { return true; } }
        public override bool EnablePasswordReset { get { return false; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        /// <summary>
        /// With no attempt limit and a zero window the provider never locks an account for failed
        /// logins; ValidateUser keeps no failure count.
        /// </summary>
        public override int MaxInvalidPasswordAttempts { get { return Int32.MaxValue; } }
        public override int PasswordAttemptWindow { get { return 0; } }
        public override bool RequiresUniqueEmail { get { return false; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Encrypted; } }
        /// <summary>
        /// No length, character or pattern rule applies; ChangePassword encrypts whatever new
        /// password it gets.
        /// </summary>
        public override int MinRequiredPasswordLength { get { return 0; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        public override string PasswordStrengthRegularExpression { get { return String.Empty; } }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion,
            string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            throw new NotSupportedException();
        }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
        {
            throw new NotSupportedException();
        }

        public override string ResetPassword(string username, string answer)
        {
            throw new NotSupportedException();
        }

        public override void UpdateUser(MembershipUser user)
        {
            throw new NotSupportedException();
        }

        public override bool UnlockUser(string userName)
        {
            throw new NotSupportedException();
        }

        public override string GetUserNameByEmail(string email)
        {
            throw new NotSupportedException();
        }

        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        public override int GetNumberOfUsersOnline()
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }
    }
}
