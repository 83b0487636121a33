using System;
using System.Web.Security;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// A row of Accounts as a membership user: the name is the AccountID, a disabled account is
    /// locked out.
    /// </summary>
    public class OrionMembershipUser : MembershipUser
    {
        internal string _sid;

        public OrionMembershipUser(string providerName, string accountId, bool enabled, DateTime expirationDate,
            DateTime lastLogin, OrionMembershipAccountType accountType, string groupInfo, string sid)
            : base(providerName, accountId, accountId, null, null, null, true, !enabled, DateTime.MinValue, lastLogin,
                   lastLogin, DateTime.MinValue, DateTime.MinValue)
        {
            ExpirationDate = expirationDate;
            AccountType = accountType;
            GroupInfo = groupInfo ?? String.Empty;
            _sid = sid;
        }

        public DateTime ExpirationDate { get; private set; }

        public OrionMembershipAccountType AccountType { get; private set; }

        /// <summary>For a group's member, the name of the group.</summary>
        public string GroupInfo { get; private set; }

        public string Sid
        {
            get { return _sid; }
        }
    }
}
