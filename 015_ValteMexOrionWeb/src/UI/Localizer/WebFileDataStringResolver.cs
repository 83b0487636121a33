/*
 * Supplies values for resource tokens: the site version, the locale, and colors taken from the
 * selected stylesheet. It registers itself under "Core.LiveCss" the first time Instance is read.
 * Colors are kept per request as CssData in HttpContext.Items, and GetCssData fills that slot on
 * demand. The singleton remembers the last sheet's name and write time, so the file is parsed
 * again only when either changes. SetCssData lets a request replace the colors with a packed
 * "a;b;c;" string.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Caching;

using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Web.DAL;
using SrmInternal = ValteMex.Internationalization.Registrar;
using CoreCommon = ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.Web.UI.Localizer
{
    using System.Linq;

    internal class WebFileDataStringResolver : CoreCommon.Registrar.IResourceStringResolver, SrmInternal.IResourceStringResolver
    {
        private const string StyleSheetCacheKey = "sw.webfiledatastringresolver.cssdata";
        private const string DataTokenVirtualResource = "Core.LiveCss";

        private static WebFileDataStringResolver _instance;

        /// <summary>
        /// Created on first read, and registration with the registrar happens together with
        /// creation.
        /// </summary>
        public static WebFileDataStringResolver Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WebFileDataStringResolver();
                    CoreCommon.Registrar.ResourceManagerRegistrar.Instance.Register(DataTokenVirtualResource, _instance);
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns null outside a request. Otherwise it returns the request's stored colors, or
        /// loads them, and loading also stores them in Items.
        /// </summary>
        public static CssData GetCssData()
        {
            var context = HttpContext.Current;
            if (context == null)
            {
                return null;
            }

            var content = context.Items[StyleSheetCacheKey] as CssData;
            if (content == null)
            {
                content = Instance.GetCssData(context);
            }

            return content;
        }

        public static void SetCssData(string content)
        {
            var context = HttpContext.Current;
            if (context == null)
            {
                return;
            }

            // Reading Instance makes sure the resolver is registered before request colors are
            // set.
            var instanceAlias = Instance;
            context.Items[StyleSheetCacheKey] = CssData.Unpack(content);
        }

        /// <summary>
        /// WebVersion, Locale and CssData are answered first. The individual color keys are
        /// answered only when colors are already stored for the request, and they never trigger a
        /// load.
        /// </summary>
        public string GetResourceString(string ResourceKey)
        {
            if (ResourceKey == null)
                throw new ArgumentNullException("ResourceKey");

            if (ResourceKey == "WebVersion")
                return WebsiteRevision.VersionID;

            if (ResourceKey == "Locale")
                return LocaleConfiguration.LocaleForWebAssets();

            if (ResourceKey == "CssData")
            {
                var data = GetCssData();
                if (data != null)
                {
                    // Escapes "#" for use in a URL. For example, "white;#E2E1D4;#d8d6d1;" becomes
                    // "white;%23E2E1D4;%23d8d6d1;".
                    return data.Pack().Replace("#", "%23");
                }

                return string.Empty;
            }

            var context = HttpContext.Current;
            if (context == null)
            {
                return string.Empty;
            }

            var css = context.Items[StyleSheetCacheKey] as CssData;
            if (css == null)
            {
                // No colors are stored for this request yet, so the key gets null rather than a
                // default.
                return null;
            }

            switch (ResourceKey)
            {
                case "DefaultBackgroundColor":
                {
                    return css.DefaultBackgroundColor;
                }
                case "AlternateBackgroundColor":
                {
                    return css.AlternateBackgroundColor;
                }
                case "GrooveColor":
                {
                    return css.GrooveColor;
                }
            }

            return null;
        }

        /// <summary>
        /// These fields form the parse cache of the singleton, shared by all requests.
        /// </summary>
        private DateTime _lastSheetWrite = DateTime.MinValue;
        private string _lastSheetName;
        private CssData _lastSheetContent;

        private CssData GetCssData(HttpContext context)
        {
            CssData info = null;
            string stylesheet = null;
            var filedate = DateTime.MinValue;
            var unused = false;

            try
            {
                stylesheet = WebSettingsDAL.StyleSheet;
                if (stylesheet == null)
                {
                    stylesheet = "SlateGray.css";
                }

                string stylePath = GetStylePath(stylesheet);
                filedate = File.GetLastWriteTimeUtc(stylePath);
                // GetLastWriteTimeUtc reports a 1601 date for a missing file, so a year before
                // 1900 means the sheet is absent and default colors are used.
                if (filedate.Year < 1900)
                {
                    return info = CssData.DefaultValues();
                }

                // A cache hit needs the same name, compared case-insensitively, and the same write
                // time. The unused flag stops the finally block from overwriting the cache with
                // nothing new.
                if (_lastSheetContent != null
                    && _lastSheetWrite == filedate
                    && !string.IsNullOrEmpty(_lastSheetName)
                    && string.Equals(stylesheet, _lastSheetName, StringComparison.OrdinalIgnoreCase))
                {
                    unused = true;
                    return _lastSheetContent;
                }

                var style = new DynamicStyle(stylePath);
                info = new CssData
                {
                    DefaultBackgroundColor = style.DefaultBackgroundColor,
                    AlternateBackgroundColor = style.AlternateBackgroundColor,
                    GrooveColor = style.GrooveColor
                };
            }
            catch (Exception)
            {
                info = CssData.DefaultValues();
            }
            finally
            {
                // After a parse failure the defaults are cached under the sheet's name and date,
                // so an unchanged broken file is not parsed again. Every path stores the result
                // for the request.
                if (unused == false)
                {
                    this._lastSheetWrite = filedate;
                    this._lastSheetName = stylesheet;
                    this._lastSheetContent = info;
                }
                context.Items[StyleSheetCacheKey] = info;
            }

            return info;
        }

        private static string GetStylePath(string stylesheet)
        {
            var context = HttpContext.Current;
            // Maps the sheet name under the site-root resources folder, so it needs a current
            // request.
            return context.Server.MapPath(string.Format("/WebEngine/Resources/{0}", stylesheet));
        }

        internal class CssData
        {
            public string DefaultBackgroundColor;
            public string AlternateBackgroundColor;
            public string GrooveColor;

            public static CssData DefaultValues()
            {
                return new CssData
                    {
                        DefaultBackgroundColor = "white",
                        AlternateBackgroundColor = "#E2E1D4",
                        GrooveColor = "#d8d6d1"
                    };
            }

            /// <summary>
            /// Entries are trimmed and blank ones are dropped before counting. For example, "red;
            /// ;blue" sets the first two colors to red and blue and keeps the default groove color.
            /// A fourth entry or beyond is ignored.
            /// </summary>
            public static CssData Unpack(string data)
            {
                var rv = DefaultValues();
                if (string.IsNullOrEmpty(data))
                {
                    return rv;
                }

                var values = data.Split(';');
                foreach (var value in values.Select(x => x.Trim()).Where(x => x.Length > 0).Select((s, n) => new {ord = n, color = s}))
                {
                    if (value.ord == 0)
                    {
                        rv.DefaultBackgroundColor = value.color;
                    }
                    else if (value.ord == 1)
                    {
                        rv.AlternateBackgroundColor = value.color;
                    }
                    else if (value.ord == 2)
                    {
                        rv.GrooveColor = value.color;
                    }
                }

                return rv;
            }

            /// <summary>
            /// The trailing ";" yields an empty last part, which Unpack drops, so Pack and Unpack
            /// round-trip.
            /// </summary>
            public string Pack()
            {
                return string.Format("{0};{1};{2};", DefaultBackgroundColor, AlternateBackgroundColor, GrooveColor);
            }
        }
    }
}
