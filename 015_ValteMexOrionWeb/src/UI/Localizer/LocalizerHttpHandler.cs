/*
 * Serves a stylesheet or script named in the query string. The file goes through token
 * substitution, then any patch files are appended, all under the culture given by the locale
 * parameter. ProcessRequest requires three parameters and answers 304 whenever the browser sends
 * If-Modified-Since. Otherwise it sets the thread culture and response headers before MapPath,
 * ProcessFile and PatchFile build the body. Locale, Resource and Version are per-request instance
 * state. Read failures become a 404 or 500 with caching turned off, and RedirectToMe sends a
 * caller to this handler's URL for a path.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.i18n;
using System.IO;

namespace ValteMex.Orion.Web.UI.Localizer
{
    public class LocalizerHttpHandler : IHttpHandler
    {
        #region Properties (4)

        private static readonly Log log = new Log();

        /// <summary>
        /// Query-string keys for the file path, the locale, the version, and optional CSS data that
        /// is passed on to WebFileDataStringResolver.
        /// </summary>
        private const string
            FileParam = "file",
            LocaleParam = "l",
            VersionParam = "v",
            CssDataParam = "csd";

        /// <summary>
        /// Returning false keeps ASP.NET from reusing this instance, so one request's Locale,
        /// Resource and Version are not seen by another request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

        public string Locale
        {
            get;
            private set;
        }

        public string Resource
        {
            get;
            private set;
        }

        public string Version
        {
            get;
            private set;
        }

        #endregion Properties

        #region Methods (9)


        public void ProcessRequest(HttpContext context)
        {
            HttpContext.Current = context;

            Locale = context.Request.QueryString[LocaleParam];
            if (string.IsNullOrEmpty(Locale))
                throw new ArgumentException("Missing locale parameter.");

            Resource = context.Request.QueryString[FileParam];
            if (string.IsNullOrEmpty(Resource))
                throw new ArgumentException("Missing resource parameter.");

            Version = context.Request.QueryString[VersionParam];
            if (string.IsNullOrEmpty(Version))
                throw new ArgumentException("Missing version parameter.");

            // Any non-empty If-Modified-Since header counts as a cache hit. Its date is never
            // compared with the file, and the 304 below is sent with no body.
            if (NeedsReload(context))
            {
                // Culture and headers are set before the body is produced. SetResponse's one-year
                // expiry stands only if no exception follows.
                SelectCulture();
                SetResponse(context, Resource);

                try
                {
                    ProcessFile(Resource, context);
                }
                catch (Exception ex)
                {
                    // Missing files, access and path-length errors give 404, as do wrong
                    // extensions, since ProcessFile throws FileNotFoundException for those.
                    // Anything else is logged as an error and gives 500.
                    if (ex is FileNotFoundException
                        || ex is DirectoryNotFoundException
                        || ex is UnauthorizedAccessException
                        || ex is PathTooLongException)
                    {
                        log.DebugFormat("File not found reported. {0}: {1}", ex.GetType().Name, ex.Message);
                        context.Response.StatusCode = 404; //not found
                    }
                    else
                    {
                        log.Error("Unexpected exception", ex);
                        context.Response.StatusCode = 500; //server error
                    }

                    // Set cache mode to avoid undesirable caching of 404/403/etc. response
                    context.Response.Cache.SetCacheability(HttpCacheability.Private);
                    // An expiry a year in the past replaces the one-year Expires set by
                    // SetResponse.
                    context.Response.Cache.SetExpires(DateTime.Now.AddMonths(-12));
                }

                log.TraceFormat("Content taken from file '{0}'", Resource);
                return;
            }

            context.Response.StatusCode = 304; //not modified
            log.TraceFormat("Content of '{0}' has not been modified", Resource);
        }

        /// <summary>
        /// Tries the resource as given, then with a leading '/', then with '~/', and stops at the
        /// first mapped path whose file exists. If none exists, the result is the '~/' mapping, or
        /// empty if that mapping threw. File.OpenText then throws FileNotFoundException, which
        /// becomes a 404.
        /// </summary>
        private static string MapPath(string resource, HttpContext context)
        {
            var prefixes = new[] { "", "/", "~/" };
            var output = string.Empty;

            foreach (var prefix in prefixes)
            {
                try
                {
                    output = context.Server.MapPath(prefix + resource);
                    if (File.Exists(output))
                        break;
                }
                catch
                {
                    output = string.Empty;
                }
            }

            return output;
        }

        /// <summary>
        /// Returns true only when the request has no If-Modified-Since header or an empty one.
        /// </summary>
        private bool NeedsReload(HttpContext context)
        {
            const string
                IfModifiedSinceHeader = "If-Modified-Since";

            var lastModified = context.Request.Headers[IfModifiedSinceHeader];
            return (string.IsNullOrEmpty(lastModified));
        }

        /// <summary>
        /// When MapPath returns empty, nothing is written, and the response keeps the headers from
        /// SetResponse with an empty body.
        /// </summary>
        private void ProcessFile(string resource, HttpContext context)
        {
            string path = MapPath(resource, context);

            if (!string.IsNullOrEmpty(path))
            {
                WebFileDataImageResolver.Register();

                string extension = Path.GetExtension(path).ToLowerInvariant();
                // Only .css and .js files are served. Any other extension is reported as not
                // found, so the caller answers 404.
                if (extension != ".css" && extension != ".js")
                    throw new FileNotFoundException("Requested file is not a style sheet or script.", resource);

                if (extension == ".css")
                {
                    string cssData = context.Request.QueryString[CssDataParam];
                    // The csd value is forwarded whenever it is present, even if empty, and only
                    // for stylesheets.
                    if (cssData != null)
                    {
                        WebFileDataStringResolver.SetCssData(cssData);
                    }
                }

                using (var reader = File.OpenText(path))
                {
                    using (var writer = new StringWriter())
                    {
                        // The main file is written first. PatchFile then appends the general patch
                        // and the locale patch in that order, so the locale patch always ends the
                        // output.
                        TokenSubstitution.Parse(reader, writer);

                        PatchFile(writer, path, extension, doLocale: false);
                        PatchFile(writer, path, extension, doLocale: true);
                        
                        context.Response.Write(writer.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Appends one patch file, named by inserting a suffix before the last occurrence of the
        /// extension. For 'C:\web\a.css' with Locale 'de-DE', the general patch is 'a.patch.css'.
        /// The locale patch is 'a.patch.de-DE.css', falling back to 'a.patch.de.css'. A missing
        /// patch is skipped silently. The extension was lowercased, so a path ending in '.CSS' is
        /// not matched and gets no patches.
        /// </summary>
        private void PatchFile(StringWriter writer,string path, string extension, bool doLocale)
        {
            int extOffset = path.LastIndexOf(extension);
            if (extOffset < 0)
                return;

            string patchPath;
            if (!doLocale)
            {
                patchPath = path.Insert(extOffset, ".patch");
                if (!File.Exists(patchPath))
                    return;
            }
            else
            {
                // A locale containing characters not allowed in file names, such as path
                // separators, is never used to build a path.
                if (Locale.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    return;

                patchPath = path.Insert(extOffset, ".patch." + Locale);
                if (!File.Exists(patchPath))
                {
                    int minus = Locale.IndexOf('-');
                    if (minus < 0)
                        return;

                    patchPath = path.Insert(extOffset, ".patch." + Locale.Substring(0,minus));
                    if (!File.Exists(patchPath))
                        return;
                }
            }

            using (var reader=File.OpenText(patchPath))
            {
                // A newline separates the patch from the content already written.
                writer.WriteLine();
                TokenSubstitution.Parse(reader, writer);
            }
        }

        internal static string GetContentType(string resource)
        {
            // Maps the type PathFinder reports to a MIME type, with text/plain for anything else.
            switch (PathFinder.GetResourceType(resource))
            {
                case PathFinder.ResourceType.CascadingStyleSheet:
                    return "text/css";
                case PathFinder.ResourceType.JavaScript:
                    return "text/javascript";
                default:
                    return "text/plain";
            }
        }

        private void SelectCulture()
        {
            // Both cultures are saved first. The assignment below sets CurrentCulture before
            // CurrentUICulture, so a failure partway through can be undone and the request
            // continues under the original cultures.
            var threadCultures = new[] { Thread.CurrentThread.CurrentCulture, Thread.CurrentThread.CurrentUICulture };
            try
            {
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = LocaleConfiguration.GetNonNeutralLocale(Locale);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error changing thread's culture:\n{0}", ex.ToString());
                Thread.CurrentThread.CurrentCulture = threadCultures[0];
                Thread.CurrentThread.CurrentUICulture = threadCultures[1];
            }
            log.TraceFormat("Culture: {0}, UI Culture: {1}",
                Thread.CurrentThread.CurrentCulture.EnglishName, Thread.CurrentThread.CurrentUICulture.EnglishName);
        }

        private void SetResponse(HttpContext context, string resource)
        {
            context.Response.ContentType = GetContentType(resource);
            context.Response.AppendHeader("Content-Type", context.Response.ContentType);
            context.Response.AppendHeader("Content-Encoding", "UTF8");
            // Expires is in minutes: 365 × 24 × 60 = 525600, one year.
            context.Response.Expires = 525600; //minutes in a year
        }

        public static void RedirectToMe(HttpContext context, string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new InvalidOperationException("Missing stylesheet path.");

            if (HttpContext.Current == null)
                HttpContext.Current = context;

            string outputPath = PathResolver.Instance.GetHandlerUrl(path, path);
            // Passing false lets execution continue past Redirect, so the no-cache setting below
            // is still applied to the redirect response.
            context.Response.Redirect(outputPath, false);
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
        }

        #endregion Methods
    }
}
