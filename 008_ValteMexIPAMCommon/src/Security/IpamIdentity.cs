/*
 * IIdentity for IPAM callers whose IsAuthenticated simply reports a canLogin flag. A Windows
 * identity is named by its SID string and is never authenticated, a generic identity keeps its
 * name and the given flag, and the default constructor gives an unauthenticated Anonymous.
 */
using System;
using System.ServiceModel;
using System.Security.Principal;

namespace ValteMex.IPAM.Common.Security
{
    public class IpamIdentity : IIdentity
    {

        #region IIdentity Members

        private string _authType;
        private string _name;
        private bool _canLogin;

        public IpamIdentity(WindowsIdentity identity, string AuthenticationType)
        {
            _canLogin = false;
            _authType = AuthenticationType;
            _name = identity.User.ToString();
        }

        public IpamIdentity(GenericIdentity orionIdentity, string AuthenticationType, bool canLogin)
        {
            _canLogin = canLogin;
            _authType = AuthenticationType;
            _name = orionIdentity.Name;
        }

        public IpamIdentity()
        {
            _canLogin = false;
            _authType = "";
            _name = "Anonymous";
        }
        public string AuthenticationType
        {
            get { return _authType; }
        }

        public bool IsAuthenticated
        {
            get { return _canLogin; }
        }

        public string Name
        {
            get { return _name; }
        }

        #endregion

        public static string GetUserName()
        {
            // Inside a WCF operation returns the caller's primary identity name upper-cased;
            // elsewhere returns an empty string.
            if (OperationContext.Current != null)
                return OperationContext.Current.ServiceSecurityContext.PrimaryIdentity.Name.ToUpperInvariant();
            else
                return string.Empty;
        }

        public static string GetSystemName()
        {
            return "SYSTEM";
        }
    }
}
