/*
 * Shows a header banner summarising module licensing, covering either evaluation or
 * release-candidate modules depending on RenderMode. OnPreRender gets counts and a JSON module
 * list through a two-minute application cache. It registers a client script init call with that
 * JSON and keeps the result in the data field. Render reads that field to write a div of count
 * messages followed by a link, so OnPreRender must run first. A hidden control or a failed load
 * renders no banner, and each Render also runs the web server license validator.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.Helpers;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.UI
{
    public class EvalBanner : WebControl
    {
        private static readonly Log log = new Log();
		
        // This internal class is used to pass values between the ModuleLicenseInfo JSON and several Logic functions
        private class EvalBannerData 
        {
            public int ExpiredModuleCount;
            public int EvalModuleCount;
            public int LicensedModuleCount;
            public int RcModuleCount;
            public string EvalModuleJson;

            /// <summary>
            /// Each access builds a new instance, so a caller can change the result without
            /// affecting anyone else.
            /// </summary>
            public static EvalBannerData Empty
            {
                get
                {
                    return new EvalBannerData()
                        {
                            ExpiredModuleCount = 0,
                            EvalModuleCount = 0,
                            LicensedModuleCount = 0,
                            RcModuleCount = 0,
                            EvalModuleJson = string.Empty
                        };
                }
            }

	        public override string ToString()
            {
                return string.Format("Expired: {0}, Eval: {1}, Licensed: {2}, RC: {3}, JSON: {4}",
                                     ExpiredModuleCount, EvalModuleCount, LicensedModuleCount, RcModuleCount, EvalModuleJson);
            }

            /// <summary>
            /// True for both the Empty value and a query that found nothing; in either case no
            /// script is registered and no banner is written.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    return (ExpiredModuleCount == 0) &&
                           (EvalModuleCount == 0) &&
                           (LicensedModuleCount == 0) &&
                           (RcModuleCount == 0) &&
                           (string.IsNullOrEmpty(EvalModuleJson));
                }
            }
        }

        //This function will load only if a global cached version of this does not exist yet.
        private EvalBannerData LoadModuleLicenseInfo()
        {
            // Separate keys keep eval and RC results apart because each mode computes different
            // fields. HttpContext.Cache is application-wide, so every request shares the entry.
            string cacheKey = (RenderMode == EvalBannerRenderMode.Evals) ? "EvalBannerData" : "RCBannerData";

            // Try to load from the cache. If success, return.
            EvalBannerData cachedValue = Context.Cache[cacheKey] as EvalBannerData;
            if( null != cachedValue )
                return cachedValue;

            var timeout = TimeSpan.FromMinutes( 2 );
            // otherwise, call rawLoadProductInformation to get it, then insert it into the cache 
            EvalBannerData newValue = RawLoadModuleLicenseInfo();
            // A null result means loading failed and is not cached, so the next request tries
            // again. An empty but non-null result is cached and hides the banner for the whole
            // timeout.
            if( null != newValue )
                Context.Cache.Insert( cacheKey, newValue, null, DateTime.UtcNow.Add( timeout ), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.NotRemovable, null );

            return newValue;
        }

        private EvalBannerData RawLoadModuleLicenseInfo()
        {
            try
            {
                // The proxy is disposed when the using block ends; its error callback logs through
                // this class's logger.
                using (var proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(ex => log.Error(ex)))
                {
                    var licenseInfo = proxy.GetModuleLicenseInformation();
                    var bannerData = EvalBannerData.Empty;

                    if (RenderMode == EvalBannerRenderMode.Evals)
                    {
                        // Get only the evals
                        var evalModules = licenseInfo.Where(x => x.IsEval && !x.IsRC);

                        // Modules that are both eval and RC are excluded here and counted only in
                        // RC mode.
                        if (evalModules.Any())
                        {
                            var licensedModules = licenseInfo.Where(x => !x.IsEval);
                            var expiredModules = evalModules.Where(x => x.IsExpired);
                            bannerData.ExpiredModuleCount = expiredModules.Count();
                            // Expired evals are split out, so this count covers only active ones:
                            // 5 evals with 2 expired gives 3 eval and 2 expired.
                            bannerData.EvalModuleCount = evalModules.Count() - bannerData.ExpiredModuleCount;
                            // Licensed means any module that is not an eval, including RC modules
                            // that are not evals.
                            bannerData.LicensedModuleCount = licensedModules.Count();
                            // The JSON lists every eval including expired ones, and is handed to
                            // the client script as it is.
                            bannerData.EvalModuleJson = evalModules.ToArray().ToJSON();

                            log.DebugFormat("EvalBanner Data: {0}", bannerData.ToString());
                        }
                        else
                        {
                            log.Debug("EvalBanner Data: No EVALs found");
                        }
                    }
                    else
                    {
                        // Get only the RCs
                        var rcModules = licenseInfo.Where(x => x.IsRC);

                        if (rcModules.Any())
                        {
                            // A fresh object leaves the eval counts at zero, so RC mode sets only
                            // RcModuleCount and the JSON.
                            bannerData = new EvalBannerData
                                {

                                    RcModuleCount = rcModules.Count(),
                                    EvalModuleJson = rcModules.ToArray().ToJSON()
                                };

                            log.DebugFormat("RCBanner Data: {0}", bannerData);
                        }
                        else
                        {
                            log.DebugFormat("RCBanner Data: No RCs found");
                        }
                    }

                    return bannerData;
                }

            }
            catch (Exception ex)
            {
                string warning = (RenderMode == EvalBannerRenderMode.Evals)
                                    ? "Error while loading eval information."
                                    : "Error while loading rc information.";

                log.Error(warning, ex);
                // Returning null rather than Empty tells LoadModuleLicenseInfo that loading
                // failed, so nothing is cached.
                return null;
            }
        }

        public EvalBannerRenderMode RenderMode { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // A hidden control returns before loading, which leaves data null so Render writes no
            // banner.
            if(!Visible)
                return;

            //Always register CSS and JS
            data = LoadModuleLicenseInfo();

            //Only render if we need to
            var jsFile = OrionInclude.CoreFile("OrionMaster.js", OrionInclude.Section.Bottom);

            // The JSON is embedded directly as an argument of the init call, and RC mode adds the
            // help URL as a quoted second argument. Doubled braces in the format string produce
            // literal braces in the script.
            if(data != null && !data.IsEmpty)
            {
                if(RenderMode == EvalBannerRenderMode.Evals)
                {
                    jsFile.AddJsInit(string.Format("$(function(){{SW.Core.Header.EvalInit({0});}});", data.EvalModuleJson));
                }
                else
                {
                    jsFile.AddJsInit(string.Format("$(function(){{SW.Core.Header.RCInit({0},'{1}');}});", data.EvalModuleJson, HelpHelper.GetHelpUrl("OrionPHWhatIsRC")));
                }
            }
        }

        /// <summary>
        /// Carries the load result from OnPreRender to Render, so it is only meaningful after
        /// OnPreRender has run.
        /// </summary>
        private EvalBannerData data;

        protected override void Render(HtmlTextWriter writer)
        {
            if (data != null && !data.IsEmpty)
            {
                var cssClass = string.Empty;
                var sb = string.Empty;
                if (RenderMode == EvalBannerRenderMode.Evals)
                {

                    //Open outer div
                    writer.AddAttribute(HtmlTextWriterAttribute.Id, "evalMsg");

                    //Build contents
                    if (data.LicensedModuleCount > 0)
                    {
                        // A count of exactly 1 selects one resource pattern and any other count
                        // selects the other, each formatted with the count.
                        var fmt = data.LicensedModuleCount == 1
                                      ? Resources.LIBCODE_PCC_13
                                      : Resources.LIBCODE_PCC_12;
                        sb += "<span>" + string.Format(fmt, data.LicensedModuleCount) + "</span>";
                    }

                    if (data.EvalModuleCount > 0)
                    {
                        var fmt = (data.EvalModuleCount == 1)
                                      ? Resources.LIBCODE_PCC_15
                                      : Resources.LIBCODE_PCC_14;
                        sb += "<span>" + string.Format(fmt, data.EvalModuleCount) + "</span>";
                    }

                    if (data.ExpiredModuleCount > 0)
                    {
                        var fmt = data.ExpiredModuleCount == 1
                                      ? Resources.LIBCODE_PCC_17
                                      : Resources.LIBCODE_PCC_16;
                        sb += "<span>" + string.Format(fmt, data.ExpiredModuleCount) + "</span>";
                    }

                    cssClass = "sw-mainnav-eval";
                }
                else
                {
                    //Open outer div
                    writer.AddAttribute(HtmlTextWriterAttribute.Id, "rcMsg");

                    //Build contents
                    if (data.RcModuleCount > 0)
                    {
                        var fmt = data.RcModuleCount == 1
                                      ? Resources.LIBCODE_PSR_1
                                      : Resources.LIBCODE_PSR_2;
                        sb += "<span>" + string.Format(fmt, data.RcModuleCount) + "</span>";
                    }

                    cssClass = "sw-mainnav-rc";
                }
                
                // The control's own CssClass is appended after the mode class, separated by a
                // space.
                if (!string.IsNullOrEmpty(this.CssClass))
                {
                    cssClass += " " + this.CssClass;
                }
                
                // HtmlTextWriter applies queued attributes to the next begin tag, so the Id added
                // earlier and this class both land on this div.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, cssClass);
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
               
                // The actual message(s)
                writer.Write(sb);

                // The span markup built above is written without escaping, followed by a character
                // entity separator and the link.
                writer.Write("&#0187; ");
                //"Request a Quote" link
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:void(0)");
                // The href evaluates to nothing, so clicking the link does not navigate anywhere
                // by itself.
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.Write(Resources.LIBCODE_PCC_11);
                writer.RenderEndTag(); // link

                writer.RenderEndTag(); //outer div
            }

            //This check is being performed just once per page load,
            //When it hits Eval mode off, then it can generate tons
            //of error logs... this way there is only one per refresh
            var validator = new WebServerLicenseValidator(this.Context);
            validator.Validate();
        }

        /// <summary>
        /// These overrides suppress the wrapper tag WebControl would otherwise emit, because Render
        /// writes its own div; when there is no data, nothing is output at all.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer){/*do nothing*/}
        public override void RenderEndTag(HtmlTextWriter writer){/*do nothing*/}
    }
}
