using System.Security.Cryptography;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    /// <summary>
    /// Proxies to the local JobEngine v1 scheduler (configuration endpoint JEv1SchedulerClient).
    /// </summary>
    public class JEv1JobSchedulerFactory : IJobSchedulerFactory
    {
        private RSA _publicKey;

        /// <summary>The scheduler's public key, asked of it once.</summary>
        public RSA PublicKey
        {
            get
            {
                if (_publicKey == null)
                {
                    using (IJobSchedulerProxy proxy = CreateProxy())
                    {
                        RSA key = RSA.Create();
                        key.FromXmlString(proxy.GetPublicKey());
                        _publicKey = key;
                    }
                }
                return _publicKey;
            }
        }

        public IJobSchedulerProxy CreateProxy()
        {
            return new JobSchedulerProxyV1();
        }
    }
}
