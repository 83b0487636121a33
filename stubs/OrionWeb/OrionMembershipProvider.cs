// Stand-in for OrionMembershipProvider.GetPassword of ValteMex.Orion.Web (part 015, not built yet): the password
// of a web account, asked of the membership provider the site's web.config registers as "OrionMembershipProvider".
using System;
using System.Configuration.Provider;
using System.Web.Security;

namespace ValteMex.Orion.Web
{
    internal static class OrionMembershipProvider
    {
        public const string ProviderName = "OrionMembershipProvider";

        public static string GetPassword(string username)
        {
            if (String.IsNullOrEmpty(username))
                throw new ArgumentException("username must not be empty", "username");

            MembershipProvider provider = Membership.Providers[ProviderName];
            if (provider == null)
                throw new ProviderException(String.Format("No membership provider named '{0}' is configured", ProviderName));

            return provider.GetPassword(username, null);
        }
    }
}
