/*
 * Callback signature that receives a data reader for resource property rows.
 */
using System.Data;

namespace ValteMex.Orion.Web.DAL
{
	public delegate void ResourcePropertiesDALReadDelegate(IDataReader reader);
}
