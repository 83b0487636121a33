//
// Interface:  IWmiManager.cs
//

namespace ValteMex.Net.WMI
{
    using System.Data;
    using System.Net;

    using ValteMex.Logging;
	using ValteMex.Net.WMI;
    
    
    /// <summary>
    /// Query and OpenConnection each come in two forms: Query either takes a WmiConnection from the
    /// caller or not, and OpenConnection takes either a target, namespace and credentials or a
    /// whole WmiRequest.
    /// </summary>
    public interface IWmiManager
    {
        IDataReader Query(WmiRequest request);
       
        IDataReader Query(WmiRequest request, WmiConnection connection);
       
        WmiConnection OpenConnection(string targetComputer, string rootNamespace, NetworkCredential credentials);
       
        WmiConnection OpenConnection(WmiRequest request);
    }
}
