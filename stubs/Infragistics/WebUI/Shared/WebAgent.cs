// Stand-in for the Infragistics.WebUI type WebAgent (third-party, not available).
namespace Infragistics.WebUI.Shared
{
	/// <summary>Collects the style rules that controls of a page emit.</summary>
	public class WebAgent
	{
		private readonly System.Text.StringBuilder _styleBlock = new System.Text.StringBuilder();

		public System.Text.StringBuilder GetStyleBlock()
		{
			return _styleBlock;
		}
	}
}
