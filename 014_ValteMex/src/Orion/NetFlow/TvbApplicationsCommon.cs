using System.Web.UI.WebControls;

namespace ValteMex.Orion.NetFlow
{
}
