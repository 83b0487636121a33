/*
 * Callback signature that takes an untyped argument array and returns a DataTable.
 */
using System.Data;
namespace ValteMex.Orion.Web.Model
{
    public delegate DataTable DataSetDelegate(object[] parameters);
}
