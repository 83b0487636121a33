/*
 * Accepts an X.509 certificate only when its Subject is exactly "CN=" followed by the fixed name
 * below; any other subject raises SecurityTokenValidationException.
 */
using System;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using System.IdentityModel.Tokens;

namespace ValteMex.JobEngine.Security
{
    public class JobEngineCertVerifier : X509CertificateValidator
    {
        public static string AllowedMachineName
        {
            get
            {
                return allowedMachineName;
            }
        }

        public override void Validate(X509Certificate2 certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");

            // The match is exact and ordinal, so an extra name part or different spacing or case
            // fails it.
            if (!certificate.Subject.Equals(string.Format("CN={0}", allowedMachineName)))
                throw new SecurityTokenValidationException("The Subject of the certificate is not valid.");
        }

        private const string allowedMachineName = "ValteMex JobEngine Security";
    }
}
