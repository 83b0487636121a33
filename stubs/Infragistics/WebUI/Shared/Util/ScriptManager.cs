// Stand-in for the Infragistics.WebUI type ScriptManager (third-party, not available).
namespace Infragistics.WebUI.Shared.Util.ClientScript
{
	using System;
	using System.Web.UI;

	/// <summary>
	/// Asks the ASP.NET AJAX script manager of a page about async postbacks, found by reflection so
	/// that pages without System.Web.Extensions still work.
	/// </summary>
	public static class ScriptManager
	{
		private static readonly Type _ajaxType = Type.GetType("System.Web.UI.ScriptManager, System.Web.Extensions, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", false);

		public static bool IsInAsyncPostBack(Page page)
		{
			if (page == null || _ajaxType == null)
				return false;
			object manager = _ajaxType.GetMethod("GetCurrent").Invoke(null, new object[] { page });
			return manager != null && (bool)_ajaxType.GetProperty("IsInAsyncPostBack").GetValue(manager, null);
		}

		public static bool IsInsideUpdatePanel(Control control)
		{
			for (Control parent = control == null ? null : control.Parent; parent != null; parent = parent.Parent)
			{
				if (parent.GetType().Name == "UpdatePanel")
					return true;
			}
			return false;
		}
	}
}
