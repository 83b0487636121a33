/*
 * Decides whether an interface-type icon file exists under the fixed images folder. If it does
 * not, the fallback "0.gif" is returned. Existence checks are cached per URL in a static
 * dictionary under a lock and are never removed, so a file added or deleted later keeps its first
 * result until the application restarts.
 */
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.Web.Helpers
{
	public static class ImageHelper
	{
		private const string IfTypeIconBasePath = @"/NetPerfMon/images/Interfaces/";

		private static Dictionary<string, bool> imageCache;

		private static readonly object imageCacheLock = new object();

		public static string GetInterfaceTypeIcon(string interfaceTypeIcon)
		{
			string iconUrl = IfTypeIconBasePath + interfaceTypeIcon;
			if (!IconExists(iconUrl))
				return "0.gif";
			return interfaceTypeIcon;
		}

		public static bool IconExists(string iconUrl)
		{
			lock (imageCacheLock)
			{
				if (imageCache == null)
					imageCache = new Dictionary<string, bool>();
				
				if (!imageCache.ContainsKey(iconUrl))
					imageCache[iconUrl] = File.Exists(HttpContext.Current.Server.MapPath(iconUrl));

				return imageCache[iconUrl];
			}
		}

	}
}
