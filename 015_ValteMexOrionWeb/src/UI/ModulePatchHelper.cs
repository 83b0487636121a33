/*
 * Picks the X-UA-Compatible IE mode for a response, and the jQuery version a module page declares,
 * from a moduleCapabilities element in each module's own config file. Initialize builds a table
 * keyed by module name once under a lock and publishes it through a volatile field, and lookups
 * return clones so that per-request edits leave the table unchanged. GetCurrentCapabilities finds
 * the module from the request path and caches the result in HttpContext.Items.
 * InsertIECompatibilityHeader takes an explicit per-request version first, then the module's IE
 * value, then the RenderAsInternerExplorerVersion app setting.
 */
namespace ValteMex.Orion.Web.UI
{
	using ValteMex.Logging;
	using System.Web;
	using System.Xml;
	using System;
	using System.Text.RegularExpressions;
	using System.Collections.Generic;
	using System.Web.UI;
	using System.Linq;
	using System.Configuration;

	public static class ModulePatchHelper
	{
		private const string RenderAsIEVersionKey = "RenderAsIEVersion";

		static object initLocker = new object();
		private static Log log = new Log();
		private static volatile Dictionary<string, ModuleCapabilities> modulesCapabilities;
		private static List<string> moduleNames;

		private static Regex urlModuleMatch = new Regex(@"^/Orion/([^/]+)/.*", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		public class ModuleCapabilities
		{
			public Version JQuery { get; set; }

			public int IE { get; set; }

			public ModuleCapabilities Clone()
			{
				return new ModuleCapabilities { JQuery = this.JQuery, IE = this.IE };
			}
		}

		public static void Initialize()
		{
			lock (initLocker)
			{
				if (modulesCapabilities == null)
				{
					var capabilitiesTable = new Dictionary<string, ModuleCapabilities>(StringComparer.OrdinalIgnoreCase);
					string menu_directory = HttpContext.Current.Server.MapPath("/Orion");

					var doc = new XmlDocument();

					moduleNames = OrionModuleManager.GetModules().Select(module => module.Name).ToList();

					foreach (var moduleName in moduleNames)
					{
						// jQuery 1.2.6 and IE 7 remain when the file is missing or unreadable, has
						// no moduleCapabilities node, or an attribute is missing or does not
						// parse; if jQuery parses but IE fails, the parsed jQuery version is kept
						// with IE 7.
						Version jquery = new Version(1, 2, 6);
						int ie = 7;
						bool defaultValues = true;

						try
						{
							// E.g. module Foo reads Foo\Foo.config inside the mapped /Orion
							// folder.
							var filepath = string.Format("{0}\\{1}\\{2}.config", menu_directory, moduleName, moduleName);

							doc.Load(filepath);

							var capabilitiesNode = doc.DocumentElement.SelectSingleNode("moduleCapabilities");
							if (capabilitiesNode != null)
							{
								try
								{
									jquery = System.Version.Parse(capabilitiesNode.Attributes["jQuery"].Value);
									ie = Int32.Parse(capabilitiesNode.Attributes["IE"].Value);
									defaultValues = false;
								}
								catch { }
							}
						}
						catch { }

						if (defaultValues)
						{
							log.InfoFormat("Unable to load module capabilities for module {0}. Using default values.", moduleName);
						}

						capabilitiesTable[moduleName] = new ModuleCapabilities() { JQuery = jquery, IE = ie };
					}

					// Assigned only once the table is complete, so GetModuleCapabilities, which
					// checks the field without the lock, sees either null or the full table.
					modulesCapabilities = capabilitiesTable;
				}
			}
		}

		private static string GetModuleFromCurrentPage()
		{
			var url = HttpContext.Current.Request.Url.AbsolutePath;

			// Takes the first folder under /Orion, ignoring case: "/Orion/Foo/Page.aspx" gives
			// "Foo", while a page directly in /Orion gives null.
			var m = urlModuleMatch.Match(url);

			if (m.Success)
			{
				return m.Groups[1].Value;
			}
			else
			{
				return null;
			}
		}

		private static ModuleCapabilities GetModuleCapabilities(string module)
		{
			if (modulesCapabilities == null)
			{
				Initialize();
			}

			ModuleCapabilities capabilities;

			if (modulesCapabilities.TryGetValue(module, out capabilities))
			{
				// A clone, so GetCurrentCapabilities can clear JQuery without changing the shared
				// table.
				return capabilities.Clone();
			}
			else
			{
				return null;
			}
		}

		private static Page GetCurrentPage()
		{
			return HttpContext.Current.Handler as Page;
		}

		public static ModuleCapabilities GetCurrentCapabilities()
		{
			var ctx = HttpContext.Current;
			if (ctx == null)
				return null;

			// Only non-null results are stored, so a request whose lookup returned null repeats
			// the lookup on every call.
			if (ctx.Items["CurrentModuleCapabilities"] != null)
			{
				return ctx.Items["CurrentModuleCapabilities"] as ModuleCapabilities;
			}

			var page = GetCurrentPage();

			if (page == null)
			{
				return null;
			}

			var module = GetModuleFromCurrentPage();

			if (module == null)
			{
				return null;
			}

			// Resource containers that implement neither legacy interface get no capabilities, and
			// legacy IE containers keep the IE version but lose the jQuery version.
			var isUiResourcesContainer = page is IResourceContainer && !(page is ILegacyResourceContainer) && !(page is ILegacyIEResourceContainer);

			if (isUiResourcesContainer)
			{
				return null;
			}

			var moduleCapabilities = GetModuleCapabilities(module);

			if (moduleCapabilities != null && page is ILegacyIEResourceContainer)
			{
				moduleCapabilities.JQuery = null;
			}

			ctx.Items["CurrentModuleCapabilities"] = moduleCapabilities;

			return moduleCapabilities;
		}

		
		public static void InsertIECompatibilityHeader()
		{
			bool rendered = false;

			if (HttpContext.Current.Items.Contains(RenderAsIEVersionKey))
			{
				try
				{
					// An int stored by SetIECompatibilityRendering takes precedence; a stored
					// value that fails to convert falls through to the module and config
					// fallbacks.
					int value = Convert.ToInt32(HttpContext.Current.Items[RenderAsIEVersionKey]);

					RenderAsIE(value.ToString());
					rendered = true;
				}
				catch
				{
				}
			}

			if (!rendered)
			{
				var capabilities = GetCurrentCapabilities();

				if (capabilities != null)
				{
					RenderAsIE(capabilities.IE.ToString());
				}
				else
				{
					string configValue = ConfigurationManager.AppSettings["RenderAsInternerExplorerVersion"];
					if (!String.IsNullOrEmpty(configValue))
					{
						RenderAsIE(configValue);
					}
				}
			}
		}

		private static void RenderAsIE(string version)
		{
			HttpContext.Current.Response.AppendHeader("X-UA-Compatible", "IE=" + version);
		}

		public static void SetIECompatibilityRendering(int version)
		{
			HttpContext.Current.Items[RenderAsIEVersionKey] = version;
		}

		/// <summary>
		/// A module tag missing from the table leaves any earlier per-request setting in place.
		/// </summary>
		public static void SetIECompatibilityRendering(string moduleTag)
		{
			var capabilities = GetModuleCapabilities(moduleTag);

			if (capabilities != null)
			{
				HttpContext.Current.Items[RenderAsIEVersionKey] = capabilities.IE;
			}
		}
	}
}
