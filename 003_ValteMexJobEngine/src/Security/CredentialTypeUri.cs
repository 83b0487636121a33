/*
 * Holds the type URIs that tag a Credential payload: None marks Credential.Empty, and Certificate
 * is what X509CertificateCredential reports.
 */
namespace ValteMex.JobEngine.Security
{
    public static class CredentialTypeUri
    {
        public static string None = "http://www.valtemex.com/jobengine/2008/03/jobCredential#empty";
		public static string Certificate = "http://www.valtemex.com/jobengine/2008/03/jobCredential#x509certificate";
		public static string UsernamePassword = "http://www.valtemex.com/jobengine/2008/03/jobCredential#usernamepassword";
		public static string Windows = "http://www.valtemex.com/jobengine/2008/03/jobCredential#windows";
    }
}
