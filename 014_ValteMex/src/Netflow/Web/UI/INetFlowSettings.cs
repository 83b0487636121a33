/*
 * Declares a settings panel that receives its host through Init, sets up its UI, stores its
 * settings, and exposes icon, caption, redirect and help strings.
 */
namespace ValteMex.Netflow.Web.UI
{
	public interface INetFlowSettings
	{
		void StoreSettings();
		
		string Icon { get; }

		string Caption { get; }

		string Redirect { get; }

		string Help{ get; }

		void SetUI();

		void Init(INetFlowSettingsHost host);
	}
}
