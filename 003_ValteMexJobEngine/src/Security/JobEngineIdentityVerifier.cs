/*
 * Identity verifier for WCF endpoints that accepts every identity: CheckAccess returns true for
 * any input, and TryGetIdentity reports success while handing back a null identity.
 */
namespace ValteMex.JobEngine.Security
{
    using System.ServiceModel;
    using System.ServiceModel.Security;
    using System.IdentityModel.Policy;

    public class JobEngineIdentityVerifier : IdentityVerifier
    {
        public override bool CheckAccess(EndpointIdentity identity, AuthorizationContext authContext)
        {
            return true;
        }

        public override bool TryGetIdentity(EndpointAddress reference, out EndpointIdentity identity)
        {
            identity = null;
            return true;
        }
    }
}
