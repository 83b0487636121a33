using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.Adapters;
using System.Web.UI.HtmlControls;

namespace ValteMex.Orion.Web.UI.Localizer
{
	/// <summary>
	/// Add any missing control that is required to make the extended legacy page work and also moves CSS links to conditionally included files.
	/// </summary>
	public class HeadAdapterEnsureCorePageControls : ControlAdapter
	{
		/// <summary>
		/// Hides each local, relative .css link in the head and registers its absolute path as a
		/// legacy include. Returns true if the head already holds an IncludedFiles control, in
		/// which case the page renders its own includes.
		/// </summary>
		private bool LinksToInclude()
		{
			// track whether the page already contains include controls
			bool hasIncludes = false;

			// move <link rel="stylesheet" ...> elements to include conditionally
			foreach (var control in Control.Controls)
			{
				if (control is IncludedFiles) // the page renders its own includes
				{
					hasIncludes = true;
				}

				// check if the next control is a html css link 
				var link = control as HtmlLink;
				// Absolute http/https links point to other hosts and stay as written.
				if (link == null || !link.Visible
					|| link.Href.StartsWith("http:", StringComparison.OrdinalIgnoreCase)
					|| link.Href.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
					continue;

				// can't handle url with query string
				var href = link.Href;
				// Only plain .css paths are moved. The suffix check is case-sensitive, so ".CSS"
				// links stay in place.
				if (href.Contains('?') || !href.EndsWith(".css"))
					continue;

				// If resolving or registering the URL throws, the link stays visible and is
				// rendered as before.
				try
				{
					// resolve ~(application) path 
					if (System.Web.VirtualPathUtility.IsAppRelative(href))
						href = System.Web.VirtualPathUtility.ToAbsolute(href);
					// Resolves a relative href against the request URL. For example,
					// "styles/a.css" on /Orion/x.aspx gives /Orion/styles/a.css.
					var uri = new Uri(HttpContext.Current.Request.Url, href);

					// The expecation here is that the link will be under the web root path in IIS and href is only the path.
					// No support query params in this path.
					OrionInclude.LegacyFile(uri.AbsolutePath);

					// hide this one from the stream
					link.Visible = false;
				}
				catch (Exception)
				{
					// can't transform this url
					continue;
				}
			}
			return hasIncludes;
		}

		/// <summary>
		/// Writes the head tag by hand so that included files can be placed both before and after
		/// the children the page declares.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			// this override mimics
			// protected internal override void RenderBeginTag(HtmlTextWriter writer)
			// protected internal override void RenderContents(HtmlTextWriter writer)
			// protected internal override void RenderEndTag(HtmlTextWriter writer)
			// as is described at http://msdn.microsoft.com/en-us/library/system.web.ui.htmlcontrols.htmlcontainercontrol.render.aspx
			HtmlHead headControl = Control as HtmlHead;

			writer.Write("<" + headControl.TagName);
			headControl.Attributes.Render(writer);
			writer.Write(">");

			// This must run before the include sections render, so the moved links are already
			// registered when the includes are written.
			bool hasIncludes = LinksToInclude();


			// nibble the legacy page css links out of the head and add them as include vars
			// css and js needs to be in the head for dependencies to load and for structured initializations to make sense/work
			// bring in core requirements if the page doesn't have any
			if (!hasIncludes)
			{
				// this is to keep the legacy ceiling pages looking the same
				if (Page.Form != null)
				{
					// A missing class attribute becomes empty here, so the marker can be appended
					// without a null check.
					var baseClass = Page.Form.Attributes["class"] ?? string.Empty;

					// but only add our marker <form class="sw-app-region">
					if (!baseClass.Contains("sw-app-region"))
						Page.Form.Attributes["class"] = baseClass + " sw-app-region";
				}

				// The very low order puts this script ahead of everything else in the top section.
				OrionInclude.CoreFile("OrionMinReqs.js", OrionInclude.Section.Top).SetOrder(-10000);
				using (var includeTopCss = new IncludedFiles { Section = OrionInclude.Section.Top, Kind = PathResolver.MarkupItemType.Css })
				using (var includeMiddleCss = new IncludedFiles { Section = OrionInclude.Section.Middle, Kind = PathResolver.MarkupItemType.Css })
				using (var includeTopJs = new IncludedFiles { Section = OrionInclude.Section.Top, Kind = PathResolver.MarkupItemType.JavaScript })
				using (var includeMiddleJs = new IncludedFiles { Section = OrionInclude.Section.Middle, Kind = PathResolver.MarkupItemType.JavaScript })
				{
					// Render order is top CSS, middle CSS, top JS, middle JS. Scripts follow
					// styles, and both come before the head's own children.
					includeTopCss.RenderControl(writer);
					includeMiddleCss.RenderControl(writer);
					includeTopJs.RenderControl(writer);
					includeMiddleJs.RenderControl(writer);
				}
			}

			//Render children contents
			base.RenderChildren(writer);

			// place the includes after inner-head generated tags, as is described at http://msdn.microsoft.com/en-us/library/system.web.ui.htmlcontrols.htmlhead.aspx
			// This should leave any dymanically included styles or scripts preceded by the /js libraries we fold in.
			//
			// bring in core requirements if the page doesn't have any
			if (!hasIncludes)
			{
				// Bottom includes are rendered after the head's children, so they can build on
				// tags the page generated.
				using (var includeCss = new IncludedFiles { Section = OrionInclude.Section.Bottom, Kind = PathResolver.MarkupItemType.Css })
				using (var includeJs = new IncludedFiles { Section = OrionInclude.Section.Bottom, Kind = PathResolver.MarkupItemType.JavaScript })
				{
					includeCss.RenderControl(writer);
					includeJs.RenderControl(writer);
				}
			}


			// close the header
			writer.Write("</head>");
		}


		/// <summary>
		/// Attaches a head adapter for the HtmlHead element.
		/// </summary>
		public static void HookRequest()
		{
			// Outside a request there is no browser capabilities object to register the adapter
			// on.
			if (HttpContext.Current == null) return;
			var targetControl = typeof(HtmlHead);
			var adapter = typeof(HeadAdapterEnsureCorePageControls);
			// Registers the adapter for this request's browser capabilities only, keyed by the
			// assembly-qualified HtmlHead type name.
			HttpContext.Current.Request.Browser.Adapters[targetControl.AssemblyQualifiedName] = adapter.AssemblyQualifiedName;
		}
	}
}
