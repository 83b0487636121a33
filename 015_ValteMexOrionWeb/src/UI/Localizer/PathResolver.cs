/*
 * Turns module-relative or absolute CSS and JavaScript paths into URLs served by the i18n.ashx
 * handler, carrying the culture and website revision, and queues them for IncludedFiles to render.
 * The queue and a cache of failed module lookups live in a per-request store, which is
 * HttpContext.Current.Items by default, so the shared Instance holds only its delegates and
 * locator. The five-argument constructor can replace the storage, revision, culture and CSS-data
 * sources, and a null argument keeps the web default.
 */
namespace ValteMex.Orion.Web.UI.Localizer
{
	using ValteMex.Logging;
	using System.Collections.Generic;
	using System.IO;
	using System.Web;
	using System.Collections;
	using System.Linq;
	using System;
	using System.Xml.XPath;
	using ValteMex.Orion.Core.Common.i18n;

	public class PathResolver
	{
		private static readonly Log log = new Log();
		private const string HandlerFileName = "i18n.ashx";

		public enum MarkupItemType { Css, JavaScript }

		private readonly Func<IDictionary> DelegateGetStorage;
		private readonly Func<string> DelegateGetWebsiteRevsionID;
		private readonly Func<string> DelegateGetCurrentCulture;
		private readonly Func<string> DelegateGetCssData;
		private readonly WebFileLocator locatorInstance;

		internal PathResolver()
			: this(WebFileLocator.Instance, null, null, null, null)
		{ }

		internal PathResolver(WebFileLocator locator, Func<IDictionary> storage, Func<string> version, Func<string> culture, Func<string> cssdata) {

			locatorInstance = locator;

			DelegateGetStorage = storage ?? (() => HttpContext.Current.Items);
			DelegateGetWebsiteRevsionID = version ?? (() => WebsiteRevision.VersionID);
			DelegateGetCurrentCulture = culture ?? LocaleConfiguration.LocaleForWebAssets;
			DelegateGetCssData = cssdata ?? (() => WebFileDataStringResolver.GetCssData().Pack());
		}

		// Resolver instance used by the page itself. It can be shared
		static PathResolver resolverInstance = null;

		public static PathResolver Instance
		{
			get
			{
				if (resolverInstance == null)
					resolverInstance = new PathResolver();
				return resolverInstance;
			}
		}

		const string CachedUrlKey = "sw.localizer.pathresolver.urls";

		const string CachedSeenKey = "sw.localizer.pathresolver.seen";

		/// <summary>
		/// Created in the store on first access; its keys are source URLs compared ignoring case.
		/// </summary>
		internal Dictionary<string, WebFileQueued> UrlQueue
		{
			get
			{
				var storage = DelegateGetStorage();
				if (storage[CachedUrlKey] == null)
					storage[CachedUrlKey] = new Dictionary<string, WebFileQueued>(StringComparer.OrdinalIgnoreCase);
				return storage[CachedUrlKey] as Dictionary<string, WebFileQueued>;
			}
		}

		private Dictionary<string, string> UrlLookup
		{
			get
			{
				var storage = DelegateGetStorage();
				if (storage[CachedSeenKey] == null)
					storage[CachedSeenKey] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				return storage[CachedSeenKey] as Dictionary<string, string>;
			}
		}

		internal void Reset()
		{
			UrlQueue.Clear();
			UrlLookup.Clear();
		}

		internal WebFileQueued QueueAbsoluteUrl(string url, MarkupItemType type, OrionInclude.Section section)
		{
			WebFileQueued cached = null;
			var orderedData = UrlQueue;
			// Lowercasing maps different casings of one file to a single entry; a repeat request
			// returns that entry and keeps the section from its first call.
			url = url.ToLowerInvariant();

			if (orderedData.TryGetValue(url, out cached))
			{
				return cached;
			}

			// The first argument only selects the resource type inside GetHandlerUrl; the
			// lowercased url supplies the path.
			var resId =
				type == MarkupItemType.Css ?
					GetHandlerUrl("*.css", url) :
					GetHandlerUrl("*.js", url);
			var webFile = new WebFileQueued(orderedData.Count) { Url = resId, type = type };
			webFile.SetSection(section);
			orderedData[url] = webFile;
			return webFile;
		}

		/// <summary>
		/// Paths that are neither CSS nor JavaScript return null and stay unqueued.
		/// </summary>
		internal WebFileQueued FileByAbsolutePath(string url)
		{
			switch (PathFinder.GetResourceType(url))
			{
				case PathFinder.ResourceType.CascadingStyleSheet: 
					return QueueAbsoluteUrl(url, MarkupItemType.Css, OrionInclude.Section.Unspecified);

				case PathFinder.ResourceType.JavaScript: 
					return QueueAbsoluteUrl(url, MarkupItemType.JavaScript, OrionInclude.Section.Unspecified);
			}

			// other types does not need replacement

			return null;
		}

		internal WebFileQueued FileByModulePath(string module, string resource)
		{
			if (module == null) throw new ArgumentNullException("module");
			if (resource == null) throw new ArgumentNullException("resource");

			var urlLookup = UrlLookup;

			var lookupkey = module + "." + resource;

			string url;
			// This method records only misses: a cached null returns null without asking the
			// locator again, while found files are deduplicated by QueueAbsoluteUrl's queue.
			if (urlLookup.TryGetValue(lookupkey, out url))
			{
				if (url == null)
					return null;
				return UrlQueue[url];
			}

			// When the locator has no direct path, GetFirstNonMatchingFile is tried before the
			// lookup counts as a miss.
			url = locatorInstance.GetPath(module, resource) ?? locatorInstance.GetFirstNonMatchingFile(module, resource);

			if (string.IsNullOrEmpty(url))
			{
				urlLookup[lookupkey] = null;
				log.DebugFormat("'{0}' file not found for inclusion into website: {1}", module, resource);
				return null;  // cannot find .js file for subject Resource in Module. proceeding with default lookup
			}

			// The type comes from resource, not from the located url, so a located file of another
			// type ends in the ArgumentException below.
			switch (PathFinder.GetResourceType(resource))
			{
				case PathFinder.ResourceType.CascadingStyleSheet:
					return QueueAbsoluteUrl(url, MarkupItemType.Css, OrionInclude.Section.Unspecified);

				case PathFinder.ResourceType.JavaScript:
					return QueueAbsoluteUrl(url, MarkupItemType.JavaScript, OrionInclude.Section.Unspecified);
			}

			throw new ArgumentException("A relative path to either .css or .js file expected.", "resource");
		}

		public static string GetVirtualPath(string module, string resource)
		{
			if (module == null)
				throw new ArgumentNullException("module");

			if (resource == null)
				throw new ArgumentNullException("resource");

			return Instance.GetVirtualPathFromInstance(module, resource);
		}

		/// <summary>
		/// Returns null without queuing anything when the locator has no path; otherwise the
		/// resource's extension selects the type.
		/// </summary>
		internal string GetVirtualPathFromInstance(string module, string resource)
		{
			var found = locatorInstance.GetPath(module, resource);
			if (found == null)
				return null;

			return GetHandlerUrl(Path.GetExtension(resource), found);
		}

		internal string GetHandlerUrl(string resource, string url)
		{
			string classifier;
			string file;
			string all = null;
			int i;

			var resourceType = PathFinder.GetResourceType(resource);

			switch (resourceType)
			{
				case PathFinder.ResourceType.JavaScript:
				case PathFinder.ResourceType.CascadingStyleSheet:
				case PathFinder.ResourceType.TextOrHtml:

					// The URL is split at its last slash, e.g. "/orion/js/main.js" gives
					// "/orion/js/" and "main.js" and becomes
					// "/orion/js/main.js.i18n.ashx?l=<culture>&v=<revision>"; a url with no slash
					// is placed under /Orion/.
					if ((i = url.LastIndexOf('/')) < 0)
					{
						classifier = "/Orion/";
						file = url;

					}
					else
					{
						classifier = url.Substring(0, i + 1);
						file = url.Substring(i + 1);
					}

					break;
				default:
					return url;
			}

			if (resourceType == PathFinder.ResourceType.CascadingStyleSheet)
			{
				// Stylesheets also carry the packed CSS data, with '#' escaped as %23 because a
				// raw '#' would begin the URL fragment and cut off the rest of the query.
				all = "&csd=" + DelegateGetCssData().Replace("#", "%23");
			}

			return string.Format("{0}{2}.{1}?l={3}&v={4}{5}",
				classifier,
				HandlerFileName,
				file,
				DelegateGetCurrentCulture(),
				DelegateGetWebsiteRevsionID(),
				all ?? "");
		}
	}
}
