/*
 * Builds ordered lists of WebFileQueued entries for page stylesheets and script frameworks by
 * passing absolute URLs to a PathResolver. AddFramework chooses the private iterators for jQuery
 * or Ext and materializes them with ToList, so every QueueAbsoluteUrl call and post-injection
 * happens at that point. It then numbers the results consecutively from the first file's order.
 * AddJQuery is guarded once per request through HttpContext.Items, so Ext, which starts by adding
 * jQuery 1.7.1, does not queue jQuery twice. GetResourceNames exposes the same path arrays as
 * plain names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using ValteMex.Logging;
using ValteMex.Orion.Web.UI;
using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.Web.UI.Localizer
{
    public static class WebFileRegistry
    {
        #region Methods (8)
        // Internal Methods (4) 

        internal static List<WebFileQueued> AddGlobalStylesheets(PathResolver resolver)
        {
            // One entry per global stylesheet the module manager reports, kept in its order, with
            // no order value set here.
            return OrionModuleManager
                .GetGlobalStylesheets()
                .Select(path => resolver.FileByAbsolutePath(path))
                .ToList();
        }
 
        /// <summary>
        /// The base stylesheet and the stylesheet named in web settings both get order 50, with the
        /// settings file second in the list.
        /// </summary>
        internal static List<WebFileQueued> AddThemeStylesheets(PathResolver resolver)
        {
            var output = new List<WebFileQueued>();
            output.Add(resolver.FileByAbsolutePath("/ValteMex.css"));
            output.Add(
                resolver.FileByAbsolutePath("/WebEngine/Resources/" + DAL.WebSettingsDAL.StyleSheet));
                
            output[0].SetOrder(50);
            output[1].SetOrder(50);
            return output;
        }

        internal static List<WebFileQueued> AddFramework(PathResolver resolver, OrionInclude.Framework framework, string version)
        {
            // Only version is checked for null. A framework value outside the handled cases gives
            // an empty list.
            if (version == null)
                throw new ArgumentNullException("version");

            IEnumerable<WebFileQueued> toQueue;
            switch (framework)
            {
                case OrionInclude.Framework.jQuery:
                    toQueue = AddJQuery(resolver, version);
                    break;
                case OrionInclude.Framework.Ext:
                    // Ext queues its CSS before its scripts. Union drops any entry equal, by
                    // default equality, to one already produced.
                    toQueue = AddExtJSCss(resolver, version).Union(AddExtJS(resolver, version));
                    break;
                case OrionInclude.Framework.ExtDebug:
                    toQueue = AddExtJSCss(resolver, version).Union(AddExtJS(resolver, version, IsDebug: true));
                    break;
                case OrionInclude.Framework.ExtCssOnly:
                    toQueue = AddExtJSCss(resolver, version);
                    break;
                default:
                    toQueue = Enumerable.Empty<WebFileQueued>();
                    break;
            }

            // ToList runs the lazy iterators now. Orders are renumbered from the first file: if it
            // has order 20 and three files follow, they get 21, 22 and 23.
            var outputFiles = toQueue.ToList();
            if (outputFiles.Count > 0)
            {
                var order = outputFiles[0].Order;
                foreach (var file in outputFiles.Skip(1))
                    file.SetOrder(++order);
            }
            return outputFiles;
        }
        // Private Methods (4) 

        private static IEnumerable<WebFileQueued> AddJQuery(PathResolver resolver, string version)
        {
            // A second jQuery request within the same HTTP request yields nothing. Nothing after
            // this point runs, including the post-injections.
            if (IsAlreadyAdded("jQueryFramework"))
                yield break;

            // When 1.7.1 is asked for and the current capabilities report an older jQuery, that
            // version is used instead. For example, a reported 1.3.2 selects the 1.3.2 list with
            // the legacy patch class, while a version with no list of its own falls to the default
            // list.
            if (version.Equals("1.7.1"))
            {
                var capabilities = ModulePatchHelper.GetCurrentCapabilities();
                Version currentversion;
                if (capabilities != null
                    && capabilities.JQuery != null
                    && Version.TryParse(version, out currentversion)
                    && currentversion > capabilities.JQuery
                    )
                {
                    version = capabilities.JQuery.ToString();
                }
            }

            // Every list except 1.7.1 gets the legacy-jQuery marker class.
            bool doJqPatch = false;
            string[] files;
            switch (version)
            {
                case "1.3.2":
                    files = jQuery_Js_1_3_2;
                    doJqPatch = true;
                    break;
                case "1.7.1":
                    files = jQuery_Js_1_7_1;
                    break;
                default:
                    files = jQuery_Js;
                    doJqPatch = true;
                    break;
            }

            // Set once the first non-null file has been yielded, so only that file carries the
            // page-class scripts.
            bool isFirst = false;
            WebFileQueued lastOutput = null;
            foreach (string file in files)
            {
                var output =
                    resolver.QueueAbsoluteUrl(file,
                                              PathResolver.MarkupItemType.JavaScript,
                                              OrionInclude.Section.Unspecified);
                if (output != null)
                {
                    // Injections added after this yield happen only if the consumer keeps
                    // enumerating, which AddFramework's ToList does.
                    yield return output;

                    lastOutput = output;
                    if (!isFirst)
                    {
                        // The script tags the document element with the UI culture's two-letter
                        // language, e.g. sw-is-locale-de. It also adds one class for each true
                        // jQuery.browser flag plus one with its major version, e.g. sw-is-msie and
                        // sw-is-msie-8.
                        string culture = LocaleConfiguration.SuggestLocaleForThread(LocaleConfiguration.ThreadType.UI).TwoLetterISOLanguageName;
                        output.AddPostInjection(
                            "(function(){var de=$(document.documentElement); de.addClass('sw-is-locale-" + culture + "'); $.each(jQuery.browser,function(k,v){if(v===true){ de.addClass('sw-is-'+k); de.addClass('sw-is-'+k+'-'+parseInt(jQuery.browser.version)); }}); })();"
                            );
                        if (doJqPatch)
                        {
                            output.AddPostInjection(
                                "(function(){var de=$(document.documentElement); de.addClass('sw-patch-legacy-jquery'); })();"
                            );
                        }

                        isFirst = true;
                    }
                }
            }

            // Checked after any downgrade, so the jQuery UI CSS is queued only when 1.7.1 is what
            // was actually used.
            if (version.Equals("1.7.1"))
            {
                //jQuery-ui css
                foreach (var file in jQuery_Css_1_7_1)
                {
                    var output = resolver.QueueAbsoluteUrl(file, PathResolver.MarkupItemType.Css, OrionInclude.Section.Unspecified);
                    if (output != null)
                        yield return output;
                }
            }

            // The loader callback is attached to the last queued jQuery script, because the CSS
            // loop never updates lastOutput.
            if (lastOutput != null)
                lastOutput.AddPostInjection("SW.Core.Loader._cbLoaded('jquery');");
        }

        /// <summary>
        /// Each array lists absolute URLs in load order. AddFramework numbers the entries in the
        /// order they are yielded.
        /// </summary>
        private static readonly string[] jQuery_Js = new string[] {
            "/orion/js/jquery.js",
            "/orion/js/jquery/jquery.highlight.js",
            "/orion/js/jquery/jquery.livequery.js",
            "/orion/js/jqueryajaxupdatepanelfix.js",
            "/orion/js/jquery/ui.core.js",
            "/orion/js/jquery/ui.dialog.js",
        };

        private static readonly string[] jQuery_Js_1_3_2 = new string[] {
            "/Orion/js/jquery-1.3.2.js",
            "/orion/js/jquery/jquery.livequery.js",
            "/orion/js/jquery.ui/ui.core.js",
            "/orion/js/jquery.ui/ui.dialog.js",
        };

        private static readonly string[] jQuery_Js_1_7_1 = new string[] {
            "/orion/js/jquery-1.7.1/jquery.js",
            "/orion/js/jquery-1.7.1/jquery-ui.js",
            "/orion/js/jquery/jquery.highlight.js",
            "/orion/js/jquery-1.7.1/jquery.livequery.js",
            "/orion/js/jqueryajaxupdatepanelfix.js",
        };

        private static readonly string[] jQuery_Css_1_7_1 = new string[] {
            "/orion/js/jquery-1.7.1/jquery-ui.css",
        };

        private static readonly string[] ExtJSDebug_22_Js = new string[] {
            "/orion/js/extjs/debug/ext.js",
            "/orion/js/extjs/debug/jquery-bridge.js",
            "/orion/js/extjs/debug/ext-all-debug.js",
        };

        private static readonly string[] ExtJS_22_Js = new string[] {
            "/orion/js/extjs/ext-all-plus-jquery_adapter.js",
        };

        private static readonly string[] ExtJS_22_Css = new string[] {
            "/orion/js/extjs/resources/css/ext-all.css",
            "/orion/js/extjs/resources/css/xtheme-gray.css",
        };

        private static readonly string[] ExtJS_320_Js = new string[] {
            "/orion/js/extjs/3.2.0/ext-all-plus-jquery_adapter.js",
        };

        private static readonly string[] ExtJSDebug_320_Js = new string[] {
            "/orion/js/extjs/3.2.0/debug/ext.js",
            "/orion/js/extjs/3.2.0/debug/jquery-bridge.js",
            "/orion/js/extjs/3.2.0/debug/ext-all-debug.js",
        };

        private static readonly string[] ExtJS_320_Css = new string[] {
            "/orion/js/extjs/3.2.0/resources/css/ext-all.css",
            "/orion/js/extjs/3.2.0/resources/css/xtheme-gray.css",
        };

        private static readonly string[] ExtJS_34_Js = new string[] {
            "/orion/js/extjs/3.4/ext-all-plus-jquery_adapter.js",
        };

        private static readonly string[] ExtJSDebug_34_Js = new string[] {
            "/orion/js/extjs/3.4/debug/jquery-bridge.js",
            "/orion/js/extjs/3.4/debug/ext-all-debug.js",
        };

        private static readonly string[] ExtJS_34_Css = new string[] {
            "/orion/js/extjs/3.4/resources/css/ext-all-notheme.css",
            "/orion/js/extjs/3.4/resources/css/xtheme-gray.css",
        };

        private static readonly string[] ExtJS_407_Js = new string[] {
            "/orion/js/extjs/4.0.7/ext-all-sandbox.js",
        };

        private static readonly string[] ExtJSDebug_407_Js = new string[] {
            "/orion/js/extjs/4.0.7/debug/ext-all-sandbox-debug.js",
        };

        private static readonly string[] ExtJS_407_Css = new string[] {
            "/orion/js/extjs/4.0.7/resources/css/ext-sandbox-gray.css",
        };

        /// <summary>
        /// '4.0' selects the 4.0.7 files. Any other unlisted version string, such as '3.3', gets
        /// the ExtJS_22_Css set.
        /// </summary>
        private static IEnumerable<WebFileQueued> AddExtJSCss(PathResolver resolver, string version)
        {
            string[] files;
            switch (version)
            {
                case "4.0":
                    files = ExtJS_407_Css;
                    break;
                case "3.4":
                    files = ExtJS_34_Css;
                    break;
                case "3.2.0":
                    files = ExtJS_320_Css;
                    break;
                default:
                    files = ExtJS_22_Css;
                    break;
            }

            foreach (string file in files)
            {
                var output =
                    resolver.QueueAbsoluteUrl(file,
                                              PathResolver.MarkupItemType.Css,
                                              OrionInclude.Section.Unspecified);
                if (output != null)
                    yield return output;
            }
        }

        private static IEnumerable<WebFileQueued> AddExtJS(PathResolver resolver, string version, bool IsDebug=false)
        {
            // jQuery 1.7.1 comes first, subject to the same per-request guard and capability
            // downgrade as a direct jQuery request.
            foreach (var item in AddJQuery(resolver, "1.7.1"))
                yield return item;

            string[] files, debugFiles = null;
            switch (version)
            {
                case "4.0":
                    files = ExtJS_407_Js;
                    debugFiles = ExtJSDebug_407_Js;
                    break;
                case "3.4":
                    files = ExtJS_34_Js;
                    debugFiles = ExtJSDebug_34_Js;
                    break;
                case "3.2.0":
                    files = ExtJS_320_Js;
                    debugFiles = ExtJSDebug_320_Js;
                    break;
                default:
                    files = ExtJS_22_Js;
                    debugFiles = ExtJSDebug_22_Js;
                    break;
            }

            // Holds the result of the most recent QueueAbsoluteUrl call, so with IsDebug set the
            // final injection goes to the last debug file.
            WebFileQueued lastOutput = null;
            foreach (string file in files)
            {
                var output =
                    lastOutput = resolver.QueueAbsoluteUrl(file,
                                              PathResolver.MarkupItemType.JavaScript,
                                              OrionInclude.Section.Unspecified);
                if (output != null)
                {
                    yield return output;
                    // In debug mode the release files are still queued and yielded, but marked not
                    // to render. The mark is set only when the consumer asks for the next item.
                    if (IsDebug)
                        output.SetDontRender();
                }
            }

            if (IsDebug)
            {
                foreach (string file in debugFiles)
                {
                    var output = lastOutput = resolver.QueueAbsoluteUrl(file,
                                              PathResolver.MarkupItemType.JavaScript,
                                              OrionInclude.Section.Unspecified);
                    if (output != null)
                        yield return output;
                }
            }

            // Sets Ext's blank image URL and signals the loader that Ext is ready.
            if (lastOutput != null)
                lastOutput.AddPostInjection(
                    "Ext.BLANK_IMAGE_URL = '/Orion/js/extjs/resources/images/default/s.gif';SW.Core.Loader._cbLoaded('extjs');"
                );
        }

        /// <summary>
        /// Returns true if the key was already set during this request; otherwise it sets the key
        /// and returns false. Without a current HttpContext it always returns false, so nothing is
        /// deduplicated.
        /// </summary>
        private static bool IsAlreadyAdded(string key)
        {
            if (HttpContext.Current == null)
                return false;

            if (HttpContext.Current.Items.Contains(key))
                return true;

            HttpContext.Current.Items[key] = true;
            return false;
        }

        /// <summary>
        /// Lists resource names without queuing anything. The framework name is matched
        /// case-insensitively, and a null framework throws from ToLowerInvariant. 'extjs' returns
        /// the default jQuery list plus the 3.2.0 Ext files whatever the version, and any other
        /// name returns an empty sequence.
        /// </summary>
        internal static IEnumerable<string> GetResourceNames(string framework, string version)
        {
            switch (framework.ToLowerInvariant())
            {
                case "jquery":
                    switch (version)
                    {
                        case "1.3.2":
                            return jQuery_Js_1_3_2;
                        case "1.7.1":
                            // Union keeps the script names first and removes duplicate names.
                            return jQuery_Js_1_7_1.Union(jQuery_Css_1_7_1);
                        default:
                            return jQuery_Js;
                    }
                case "extjs":
                    return jQuery_Js.Union(ExtJS_320_Css).Union(ExtJS_320_Js).AsEnumerable();
            }
            return Enumerable.Empty<string>();
        }
        #endregion Methods

    }
}
