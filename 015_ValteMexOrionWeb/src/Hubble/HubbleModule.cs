using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Collections.Concurrent;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Proxy.Hubble;

namespace ValteMex.Orion.Web.Hubble
{
    /// <summary>
    /// Hubble logging module
    /// </summary>
    public class HubbleModule : IHttpModule
    {

        #region Members

        /// <summary>
        /// IIS log
        /// </summary>
        private static readonly Log _hubbleLog = new Log("HubbleLogger");

        /// <summary>
        /// _hidden object for synchronization
        /// </summary>
		private static readonly object _syncroot = new object();

        /// <summary>
        /// _initialized indicates whether static part of module was initialized
        /// </summary>
        private static bool _initialized = false;

        /// <summary>
        /// Root paths that are specified in config file to be ignored
        /// </summary>
        private static string[] _ignoredRootPaths;

        #endregion

        #region IHttpModule Members

        /// <summary>
        /// Initializes the module and prepares it to handle requests.
        /// </summary>
        /// <param name="context">An <see cref="T:System.Web.HttpApplication"/> that provides access to the methods, properties, and events common to all application objects within an ASP.NET application</param>
        public void Init(HttpApplication context)
        {
            // Handlers are attached for every HttpApplication instance, since ASP.NET creates
            // several; only the static hookup below runs once.
            context.BeginRequest += BeginRequest;
            context.EndRequest += EndRequest;

            // Double-checked lock: static events are subscribed at most once per AppDomain, so SQL
            // and query timings are not recorded twice.
            if (!_initialized)
            {
                lock (_syncroot)
                {
                    if (!_initialized)
                    {
                        // The activation setting is read only at first init for the static
                        // subscriptions; if HubbleActive is false then, later enabling it starts
                        // no timing until the AppDomain restarts.
                        HubbleMessageInspector.IsActive = IsActive;

                        if (IsActive)
                        {
                            HubbleMessageInspector.HubbleDataReceived += OnRemoteHubbleDataReceived;
                            SqlHelper.SqlExecuted += new EventHandler<SqlExecutedEventArgs>(OnSqlExecuted);
                            OrionInfoServiceProxy.QueryExecuted += new EventHandler<SqlExecutedEventArgs>(OnSwqlExecuted);

                            string ignoredRootPathsString = ConfigurationManager.AppSettings["Hubble.IgnoredRootPaths"] ?? string.Empty;
                            // Comma-separated prefixes with empty entries dropped, e.g. "a,,b"
                            // gives ["a","b"]. The array stays null when inactive at init.
                            _ignoredRootPaths = ignoredRootPathsString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        }

                        _initialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// Disposes of the resources used by the module.
        /// </summary>
        public void Dispose()
        {
        }

        // loaded from web.config
        public bool IsActive
        {
            get
            {
                // A missing or unparsable "HubbleActive" setting yields false, leaving profiling
                // off by default.
                string isActiveString = ConfigurationManager.AppSettings["HubbleActive"];
                bool isActive;
                bool.TryParse(isActiveString, out isActive);
                return isActive;
            }
        }

        /// <summary>
        /// Begins request handling.
        /// </summary>
        /// <param name="sender">Sender of this event - http application</param>
        /// <param name="e">Event arguments</param>
        private void BeginRequest(object sender, EventArgs e)
        {
            // Re-read on every request so the service-call inspector follows config changes per
            // request.
            HubbleMessageInspector.IsActive = IsActive;

            if (!IsActive)
            {
                return;
            }

            HttpApplication application = (HttpApplication)sender;
            HttpContext context = application.Context;

            // Strips the leading "~" of the app-relative path, e.g. "~/Orion/View.aspx" becomes
            // "/orion/view.aspx"; ignored paths must therefore start with "/".
            string requestPath = context.Request.AppRelativeCurrentExecutionFilePath.Substring(1).ToLower();
            // This throws if the module became active after init left _ignoredRootPaths null.
            foreach (var ignoredRootPath in _ignoredRootPaths)
            {
                if (requestPath.StartsWith(ignoredRootPath, StringComparison.OrdinalIgnoreCase))
                {
                    // request is not logged because of the ignore
                    return;
                }
            }

            // Only requests that reach this point get timing data; every handler below skips
            // requests with none in context.
            HubbleData hubbleData = new HubbleData();
            // store current hubble data in HttpContext for logging purposes
            hubbleData.SaveToContext(context);
        }

        /// <summary>
        /// Ends request handling.
        /// </summary>
        /// <param name="sender">Sender of this event - http application</param>
        /// <param name="e">Event arguments</param>
        private void EndRequest(object sender, EventArgs e)
        {
            if (!IsActive)
            {
                return;
            }

            HttpApplication application = (HttpApplication)sender;
            HttpContext context = application.Context;

            HubbleData hubbleData = HubbleData.LoadFromContext(context);

            if (hubbleData == null)
                return;

            hubbleData.Stop();

            // Inserts line breaks after each "&" and "?" so long URLs wrap in the HTML display;
            // the URL is HTML-escaped first.
            string escapedRequestUrl = HttpUtility.HtmlEncode(context.Request.RawUrl).Replace("&amp;", "&amp;<br/>&nbsp;&nbsp;&nbsp;&nbsp;")
                .Replace("?", "?<br/>&nbsp;&nbsp;&nbsp;&nbsp;");
            HubbleCachedItem cachedItem = new HubbleCachedItem
            {
                Name = escapedRequestUrl,
                User = (context.User != null)
                    ? context.User.Identity.Name
                    : "",
                RequestId = hubbleData.RequestId,
                JsonData = hubbleData.ToJson(),
                RequestDuration = hubbleData.RequestTimer.ElapsedMilliseconds
            };
            cachedItem.AddToRuntimeCache();

            if (_hubbleLog.IsDebugEnabled)
                _hubbleLog.DebugFormat("\nRequested Page: {0}\rJSON Data: {1}\n", context.Request.RawUrl, cachedItem.JsonData);
        }

        /// <summary>
        /// Event handles web events associated with Orion web application.
        /// </summary>
        /// <param name="s">Sender of this event - http application</param>
        /// <param name="args">Event arguments</param>
        private static void OnSqlExecuted(object s, SqlExecutedEventArgs args)
        {
            // this may be null for example if tracing of .ashx files is not enabled
            HubbleData hubbleData = HubbleData.LoadFromContext(HttpContext.Current);
            if (hubbleData != null)
                hubbleData.AddSqlQuery(args.Sql, args.SqlParameters, args.QueryTime, "Web", args.StackTrace);

        }

        private static void OnSwqlExecuted(object sender, SqlExecutedEventArgs args)
        {
            HubbleData hubbleData = HubbleData.LoadFromContext(HttpContext.Current);
            if (hubbleData != null)
                hubbleData.AddSwqlQuery(args.Sql, args.SqlParameters, args.QueryTime, "Web", args.StackTrace);
        }

        /// <summary>
        /// Event handles hubble events accossiciated with services.
        /// </summary>
        /// <param name="sender">Sender of this event - http application</param>
        /// <param name="e">Event arguments</param>
        private static void OnRemoteHubbleDataReceived(object sender, HubbleDataEventArgs e)
        {
            // this may be null for example if tracing of .ashx files is not enabled
            HubbleData hubbleData = HubbleData.LoadFromContext(HttpContext.Current);
            if (hubbleData != null && e.Queries != null)
            {
                e.Queries.ForEach(q =>
                    hubbleData.AddSqlQuery(q.Sql, q.SqlParameters, q.QueryTime, "CoreBL", q.StackTrace));

                // Subtracts total SQL time from the call's elapsed time, so the business-layer
                // figure excludes queries, e.g. 500 ms call minus 120+80 ms of queries gives 300
                // ms.
                hubbleData.AddBusinessLayerCall(e.OperationName,
                                                e.ElapsedTime - e.Queries.Aggregate(TimeSpan.Zero,
                                                                                    (t, q) => t + q.QueryTime),
                                                "Web");
            }
        }

        #endregion

    }
}
