/*
 * Builds a ScheduledJob from a node id and an RSA public key, using either a default or a given
 * poll interval, or builds an availability job, and returns the node's Node through out.
 */
using System;
using System.Security.Cryptography;
using ValteMex.JobEngine;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    using Node = ValteMex.Orion.Core.Common.Models.Node;
    internal interface ICbqosPollJobFactory
    {
        ScheduledJob CreatePollJob(int nodeId, RSA publicKey, out Node npmNode);
        ScheduledJob CreatePollJob(int nodeId, RSA publicKey, TimeSpan pollInterval, out Node npmNode);
        ScheduledJob CreateAvailablityPollJob(int nodeId, RSA publicKey, out Node npmNode);
    }
}
