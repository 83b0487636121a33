/*
 * Carries a user name and password and copies them onto the user-name credentials of a WCF channel
 * factory.
 */
using System;
using System.ServiceModel;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// An Orion user name and password, sent as WCF user-name credentials.
    /// </summary>
    public class UsernameCredentials : ServiceCredentials
    {
        public string Username { get; private set; }

        public string Password { get; private set; }

        public UsernameCredentials(string username, string password)
        {
            // A null or empty user name is refused, but the password may be null or empty.
            if (String.IsNullOrEmpty(username))
                throw new ArgumentException("username must not be empty", "username");

            Username = username;
            Password = password;
        }

        /// <summary>
        /// InformationServiceConnection calls this after it creates its factory and before Open
        /// opens it.
        /// </summary>
        public override void ApplyTo(ChannelFactory factory)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");

            factory.Credentials.UserName.UserName = Username;
            factory.Credentials.UserName.Password = Password;
        }
    }
}
