/*
 * Callback signature that receives a data reader and returns nothing.
 */
using System.Data;

namespace ValteMex.Orion.Web.DAL
{
	public delegate void ViewsDALReadDelegate(IDataReader reader);
}
