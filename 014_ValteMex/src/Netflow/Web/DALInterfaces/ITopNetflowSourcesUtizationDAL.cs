/*
 * Declares a read of top sources, with the row count chosen by the caller.
 */
using System.Data;

namespace ValteMex.Netflow.Web.DALInterfaces
{
	public interface ITopNetflowSourcesUtizationDAL
	{
		DataTable GetTopSources(int count);
	}
}
