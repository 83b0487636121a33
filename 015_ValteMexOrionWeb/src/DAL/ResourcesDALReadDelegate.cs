/*
 * Callback signature that receives a data reader together with a ViewInfo.
 */
using ValteMex.Orion.Web.Helpers;
using System.Data;

namespace ValteMex.Orion.Web.DAL
{
	public delegate void ResourcesDALReadDelegate(IDataReader reader, ViewInfo view);       
}
