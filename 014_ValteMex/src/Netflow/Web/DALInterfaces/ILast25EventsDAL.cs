/*
 * Declares a single read that returns events as a DataTable.
 */
using System.Data;

namespace ValteMex.Netflow.Web.DALInterfaces
{
	public interface ILast25EventsDAL
	{
		DataTable GetEvents();
	}
}
