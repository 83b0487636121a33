/*
 * Supplies job scheduler proxies and the scheduler's RSA public key; EventsService uses
 * CreateProxy for local engines.
 */
using System.Security.Cryptography;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    public interface IJobSchedulerFactory
    {
        RSA PublicKey { get; }
        IJobSchedulerProxy CreateProxy();
    }
}
