/*
 * Checks the i18n handler: the content type chosen by extension, refusal of a request missing any
 * of file, l or v, and a file served with resource tokens replaced and patch files appended. The
 * last test builds a temporary site and a separate application domain carrying ASP.NET hosting
 * data. It then runs the handler there through a MarshalByRefObject proxy.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using ValteMex.Orion.Web.UI.Localizer;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class LocalizerHttpHandlerTests
    {
        /// <summary>
        /// The extension matches regardless of case. A png, being neither CSS nor JavaScript, gets
        /// text/plain.
        /// </summary>
        [Theory]
        [InlineData("/Orion/styles/Main.CSS", "text/css")]
        [InlineData("/Orion/js/OrionCore.js", "text/javascript")]
        [InlineData("/Orion/images/logo.png", "text/plain")]
        public void ContentTypeFollowsExtension(string resource, string contentType)
        {
            Assert.Equal(contentType, LocalizerHttpHandler.GetContentType(resource));
        }

        /// <summary>
        /// Each query leaves out one of file, l and v.
        /// </summary>
        [Theory]
        [InlineData("file=a.css&v=1")]
        [InlineData("l=en-US&v=1")]
        [InlineData("l=en-US&file=a.css")]
        public void MissingParameterIsRefused(string query)
        {
            var context = new HttpContext(new HttpRequest("i18n.ashx", "http://127.0.0.1/Orion/i18n.ashx?" + query, query),
                new HttpResponse(new StringWriter()));
            Assert.Throws<ArgumentException>(() => new LocalizerHttpHandler().ProcessRequest(context));
        }

        // Runs the handler in an application domain set up as ASP.NET's host sets one up, over a site folder.
        public sealed class SiteRequest : MarshalByRefObject
        {
            /// <summary>
            /// Runs inside the other domain. The status is read before Flush writes the buffered
            /// response into output.
            /// </summary>
            public string Get(string query, out int status)
            {
                var output = new StringWriter();
                var context = new HttpContext(new SimpleWorkerRequest("Orion/i18n.ashx", query, output));
                new LocalizerHttpHandler().ProcessRequest(context);
                status = context.Response.StatusCode;
                context.Response.Flush();
                return output.ToString();
            }
        }

        /// <summary>
        /// The token resolves to Cancel in both cultures. T.patch.css follows in both cases,
        /// T.patch.de.css only for de-DE, and a .txt file gets 404 with no body.
        /// </summary>
        [Theory]
        [InlineData("file=/Orion/T.css&l=de-DE&v=1", 200, ".a{content:\"Cancel\"}\r\n.b\r\n.de")]
        [InlineData("file=/Orion/T.css&l=en-US&v=1", 200, ".a{content:\"Cancel\"}\r\n.b")]
        [InlineData("file=/Orion/T.txt&l=en-US&v=1", 404, "")]
        public void FileIsServedWithTokensAndPatches(string query, int status, string body)
        {
            // A unique temp folder keeps runs apart.
            string site = Path.Combine(Path.GetTempPath(), "i18n-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(site, "Orion"));
            File.WriteAllText(Path.Combine(site, "Orion/T.css"), ".a{content:\"@{R=Core.Strings;K=CommonButtonType_Cancel;E=js}\"}");
            File.WriteAllText(Path.Combine(site, "Orion/T.patch.css"), ".b");
            File.WriteAllText(Path.Combine(site, "Orion/T.patch.de.css"), ".de");
            File.WriteAllText(Path.Combine(site, "Orion/T.txt"), "text");
            var domain = Played.CreateDomain("i18n", AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData(".appPath", site + Path.DirectorySeparatorChar);
                domain.SetData(".appVPath", "/");
                domain.SetData(".hostingVirtualPath", "/");
                // The hosting install directory is the folder of the core library's assembly.
                domain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
                var request = (SiteRequest)domain.CreateInstanceAndUnwrap(typeof(SiteRequest).Assembly.FullName, typeof(SiteRequest).FullName);
                int answered;
                // Expected parts are joined with the platform's newline, to match the handler's
                // output.
                Assert.Equal(body.Replace("\r\n", Environment.NewLine), request.Get(query, out answered));
                Assert.Equal(status, answered);
            }
            finally
            {
                // The domain is unloaded before its site folder is deleted.
                AppDomain.Unload(domain);
                Directory.Delete(site, true);
            }
        }
    }
}
