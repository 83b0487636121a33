/*
 * Tracks flow engine hosts: registers a host, refreshes its keep-alive, reads its settings, gets
 * or sets the compression engine, gets the main engine, and stamps and reads the last ToS update.
 */
using System;
using System.Data.SqlClient;

using ValteMex.Netflow.Common;

using Util = ValteMex.Netflow.Common.ProtocolUtility;
using Packet = ValteMex.Netflow.Common.NetFlowPacketHeaderSpec_v5;

namespace ValteMex.Orion.NetFlow
{
    public interface IFlowEnginesDAL
    {
        void UpdateKeepAlive(string hostName, int businessLayerPort);

        /// <summary>
        /// Registers a host with its NetFlow port as a string, its business layer port and the
        /// compression engine timeout.
        /// </summary>
        void InsertEngine(string hostName, string netFlowPort, int businessLayerPort,
            TimeSpan compressionEngineTimeout);

        ISettingsDictionary FindEngineSettings(string hostName);

        string GetCompressionEngine();

        string GetMainEngine();

        void SetCompressionEngine(string hostName);

        void UpdateLastToS();

        DateTime LastToSUpdate(string hostName);
    }
}
