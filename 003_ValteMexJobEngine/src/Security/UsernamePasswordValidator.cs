/*
 * Checks a username and password by passing both to JobEngineCredentialHandler.ValidateCredentials
 * and turning a false result into SecurityTokenException.
 */
using System;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;

namespace ValteMex.JobEngine.Security
{
    class UsernamePasswordValidator : System.IdentityModel.Selectors.UserNamePasswordValidator
    {
        public override void Validate(string userName, string password)
        {
            // A null argument throws before the handler is called; empty strings are passed on
            // unchanged.
            if (userName == null)
                throw new ArgumentNullException("userName");
            if (password == null)
                throw new ArgumentNullException("password");

            bool success = JobEngineCredentialHandler.ValidateCredentials(userName, password);

            if (!success)
                throw new SecurityTokenException("Invalid username or password.");
        }
    }
}
