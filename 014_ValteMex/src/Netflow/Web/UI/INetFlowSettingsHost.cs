/*
 * Gives a settings panel access to its host's save button control.
 */
using System.Web.UI;

namespace ValteMex.Netflow.Web.UI
{
	public interface INetFlowSettingsHost
	{
		Control SaveButton { get; }
	}
}
