/*
 * Writes SNMP job results with their job Guid, optionally with a timestamp, lists the stored
 * files, and reads one file back, reporting the outcome as a bool.
 */
using System;
using System.Data.SqlClient;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    public interface ISnmpJobResultsFileSerializer
    {
        void Serialize(SnmpJobResults jobResults, Guid jobGuid, bool withTimeStamp);
        string[] GetFileList();
        bool Deserialize(string filename, out SnmpJobResults jobResults, out Guid jobGuid);
    }
}
