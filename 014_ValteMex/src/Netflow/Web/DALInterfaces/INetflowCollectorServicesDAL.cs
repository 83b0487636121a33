/*
 * Declares listing collector servers as a DataTable, and changing the port of one or deleting it
 * by server name.
 */
using System.Data;

namespace ValteMex.Netflow.Web.DALInterfaces
{
	public interface INetflowCollectorServicesDAL
	{
		DataTable GetCollectorServers();

		void SetCollectorServerPort(string serverName, string port);

		void DeleteCollectorServer(string serverName);
	}
}
