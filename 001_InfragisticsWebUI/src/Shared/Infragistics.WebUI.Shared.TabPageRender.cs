using System;
using System.Collections;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using System.Web;
using System.Web.Compilation;
using Infragistics.WebUI.Shared.Util.ClientScript;

namespace Infragistics.WebUI.Shared
{
	/// <summary>
	/// Static helper class providing methods that allow an eficient global css to be registered with the page containing the given control
	/// </summary>
	public class GlobalCssHelper
	{
		private const string RegistrationKey = "IG_GLOBAL_CSS_OUT";

		private const int FlagInit = 0;
		private const int FlagDone = 1;
		private const int FlagRender = 2;

		/// <summary>
		/// This static array is shared by every request in the application domain; reads and writes
		/// are made under pagesLock.
		/// </summary>
		private static PageContainer[] pages;

		private static readonly object pagesLock = new object();

		private static PageContainer GetPageContainer(Page page, bool create)
		{
			lock (pagesLock)
			{
			PageContainer pageContainer = null;

			if (pages == null)
			{
				// XXX Setting pages is OK, because if this is a multi-threaded scenario, the RegisterClientScriptBlock won't work.
				if (!create)
					return null;

				pages = new PageContainer[]{ pageContainer = new PageContainer(page) };
				return pageContainer;
			}

			int i = -1, iEmpty = -1, l = pages.Length;
			while (++i < l)
			{
				if (pages[i].Page == page)
					return pages[i];
				// The first slot freed by OnRender (Page set to null) is remembered for reuse.
				if (create && iEmpty < 0 && pages[i].Page == null)
					iEmpty = i;
			}

			if (!create)
				return null;

			// When there are two or more entries, the first one older than one minute is
			// overwritten, even if it is still live; this takes the place of any empty slot found
			// above.
			if (l > 1)
			{
				// remove entries older than 1 minute
				DateTime notIn1minute = DateTime.Now- new TimeSpan(0, 1, 0);
				for (i = 0; i < l; i++)
					if (notIn1minute > pages[i].time)
					{
						iEmpty = i;
						break;
					}
			}

			pageContainer = new PageContainer(page);

			if (iEmpty >= 0)
				pages[iEmpty] = pageContainer;
			else
			{
				// make place for the new item
				PageContainer[] n = new PageContainer[l + 1];
				n[l] = pageContainer;
				while (l-- > 0)
					n[l] = pages[l];
				// replace the original pages
				pages = n;
			}

			return pageContainer;
			}
		}

		/// <summary>
		/// To be called in the Init method of a control that wish to register global CSS to be emitted with the page
		/// </summary>
		/// <param name="control">The control initializing</param>
		/// <param name="page">The page where the control is being initialized. Use 'control.Page' when this param is null.</param>
		/// <returns>As a performance benefit, the 'true' value is returned when pushing globalRender for the current async post back.</returns>
		public static bool OnInit(WebControl control, Page page)
		{
			// Note: 'control' can be null when OnInit is first called from a UserControl. OnInit will be called again from childs.

			if (page == null && (page = control.Page) == null)
				return false;

			PageContainer pageContainer = GetPageContainer(page, true);

			bool foundControl = false;
			int registrationStatus = FlagInit;

			// The loop body always ends in break, so only the first entry in the list is looked
			// at; it decides the status for the new control.
			foreach (Pair item in pageContainer.Controls)
			{
				if (item != null)
				{
					if (item.First == control)
					{
						foundControl = true;
						break;
					}
					// When an earlier control has already been processed, CSS is moved to OnRender
					// for this page.
					if (!FlagInit.Equals(item.Second))
					{
						registrationStatus = FlagRender;
						pageContainer.UseRender = true; /* Also, set UseRender so the OnPreRender to run faster whilst in async post back. */
					}
				}
				pageContainer.Controls.Add(new Pair(control, registrationStatus));
				foundControl = true;
				break;
			}

			if (!foundControl)
				pageContainer.Controls.Add(new Pair(control, registrationStatus));

			if (ScriptManager.IsInAsyncPostBack(page))
			{
				pageContainer.UseRender = true;
				// True only for controls outside an UpdatePanel during an async postback.
				return !ScriptManager.IsInsideUpdatePanel(control);
			}

			return false;
		}

		/// <summary>
		/// To be called in the PreRender event handler of a control that wish to register global CSS to be emitted with the page
		/// </summary>
		/// <param name="control">The control initializing</param>
		/// <param name="page">The page where the control is being initialized. Use 'control.Page' when this param is null.</param>
		public static void OnPreRender(WebControl control, Page page)
		{
			// Note: 'control' can be null when OnInit is first called from a UserControl. OnInit will be called again from childs.

			if (page == null && (page = control.Page) == null)
				return;

			PageContainer pageContainer = GetPageContainer(page, true);

			// Do not emit in regular pre-render when setting globalRender.
			if (pageContainer.UseRender)
				return;

			StringBuilder cssRules = new StringBuilder();

			foreach (Pair item in pageContainer.Controls)
				if (item != null)
					if (FlagInit.Equals(item.Second) && item.First is IGlobalCssRegistration)
					{
						GlobalCssAppend((IGlobalCssRegistration)item.First, cssRules);
						item.Second = FlagDone;
					}

			// Fewer than 8 characters (1 << 3) is treated as no rules, and nothing is registered.
			if (cssRules.Length < (1 << 3))
				return;

			cssRules.Insert(0, "\r\n<style type=\"text/css\">");
			cssRules.Append("\r\n</style>\r");

			// The fixed key means only the first registration for each page takes effect; later
			// calls with the same type and key are ignored.
			page.ClientScript.RegisterClientScriptBlock(typeof(GlobalCssHelper), RegistrationKey, cssRules.ToString());
		}


		/// <summary>
		/// To be called in the Render method of a control that wish to register global CSS to be emitted with the page
		/// </summary>
		/// <param name="html">The HTMLTextWriter rendering the page</param>
		/// <param name="control">The control initializing</param>
		/// <param name="page">The page where the control is being initialized. Use 'control.Page' when this param is null.</param>
		public static void OnRender(HtmlTextWriter html, WebControl control, Page page)
		{
			// Note: 'control' can be null when OnInit is first called from a UserControl. OnInit will be called again from childs.

			if (page == null && (page = control.Page) == null)
				return;

			PageContainer pageContainer = GetPageContainer(page, false);
			if (pageContainer == null)
				return;

			StringBuilder cssRules = null;

			// Picks up controls whose CSS was not emitted in pre-render, including those added
			// after pre-render ran.
			foreach (Pair item in pageContainer.Controls)
				if (item != null)
					if (!FlagDone.Equals(item.Second) && item.First is IGlobalCssRegistration)
					{
						if (cssRules == null)
							cssRules = new StringBuilder();
						GlobalCssAppend((IGlobalCssRegistration)item.First, cssRules);
						item.Second = FlagDone;
					}

			// Clean all references
			pageContainer.Controls.Clear();
			pageContainer.Controls = null;
			pageContainer.Page = null;

			if (cssRules == null || cssRules.Length < (1 << 3))
				return;

			// The hidden span with a non-breaking space sits ahead of the style block in the
			// output; this markup is always written with it.
			html.Write("\r\n<span style=\"display:none\">&nbsp;</span><style type=\"text/css\">");
			html.Write(cssRules.ToString());
			html.Write("\r\n</style>\r");
		}

		/// <summary>
		/// Sets a flag that will allow calls to "OnInit" to be postponed to "OnPreRender" when inside an ASP.NET Async PostBack
		/// </summary>
		/// <param name="page">The current page instance</param>
		public static void UseRender(Page page)
		{
			PageContainer pageContainer = page == null ? null : GetPageContainer(page, false);
			if (pageContainer != null)
				pageContainer.UseRender = true;
		}

		private static void GlobalCssAppend(IGlobalCssRegistration cssRenderer, StringBuilder cssItems)
		{
			Control control = cssRenderer as Control;

			// Visibility is checked on the control and at most two ancestors; hidden controls
			// further up are not detected.
			for (int level = 0; level < 3; level++)
			{
				if (control == null)	// reached the TopView
					break;

				if (!control.Visible)	// one of the parents is not visible
					return;

				control = control.Parent;
			}

			cssRenderer.GlobalCssAppend(cssItems);
		}
	}


	/// <summary>
	/// Internally used to quickly access the collection of controls registered to emit style blocks per page
	/// </summary>
	internal class PageContainer
	{
		internal Page Page;
		internal ArrayList Controls;
		internal bool UseRender;
		internal DateTime time;

		internal	PageContainer(Page page)
		{
			Page = page;
			Controls = new ArrayList();
			time = DateTime.Now;
		}
	}
}
