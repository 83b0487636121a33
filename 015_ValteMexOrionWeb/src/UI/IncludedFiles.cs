/*
 * User control that writes link tags for queued stylesheets or script tags for queued scripts,
 * taken from PathResolver.Instance's per-request queue and filtered by its Kind and Section, in
 * ascending Order.
 */
namespace ValteMex.Orion.Web.UI
{
	using ValteMex.Logging;
	using System.Linq;
	using System.Web.UI;
	using global::ValteMex.Orion.Web.UI.Localizer;

	public class IncludedFiles : UserControl
	{
		public PathResolver.MarkupItemType Kind { get; set; }

		public OrionInclude.Section Section { get; set; }

		private void RenderMarkup(HtmlTextWriter writer)
		{
			// Middle also accepts files queued with an Unspecified section; any other Section
			// matches only itself, because alt then equals Section.
			var alt =
				Section == OrionInclude.Section.Middle ?
					OrionInclude.Section.Unspecified :
					Section;
			var paths = from x in PathResolver.Instance.UrlQueue select x.Value
						into webFile
						where webFile.type == Kind && !webFile.DontRender && (webFile.Section == Section || webFile.Section == alt)
						orderby webFile.Order
						select webFile;

			if(Kind == PathResolver.MarkupItemType.Css)
			{
				foreach (var path in paths)
				{
					writer.Write("<link rel=\"stylesheet\" type=\"text/css\" href=\"");
					writer.Write(path.Url);
					writer.WriteLine("\" />");
				}
			}
			else if (Kind == PathResolver.MarkupItemType.JavaScript)
			{
				foreach (var path in paths)
				{
					writer.Write("<script type=\"text/javascript\" src=\"");
					writer.Write(path.Url);
					writer.WriteLine("\"></script>");
					// Each script's post-injections follow its src tag as inline script blocks.
					foreach (var injection in path.PostInjections)
					{
						writer.Write("<script type=\"text/javascript\">");
						writer.Write(injection);
						writer.WriteLine("</script>");
					}
				}
			}
		}

		/// <summary>
		/// Both render entry points write only this markup, so no child controls are rendered.
		/// </summary>
		public override void RenderControl(HtmlTextWriter writer)
		{
			RenderMarkup(writer);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			RenderMarkup(writer);
		}

	}
}
