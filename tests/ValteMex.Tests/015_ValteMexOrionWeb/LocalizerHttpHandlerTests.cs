using System;
using System.IO;
using System.Web;
using ValteMex.Orion.Web.UI.Localizer;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class LocalizerHttpHandlerTests
    {
        [Theory]
        [InlineData("/Orion/styles/Main.CSS", "text/css")]
        [InlineData("/Orion/js/OrionCore.js", "text/javascript")]
        [InlineData("/Orion/images/logo.png", "text/plain")]
        public void ContentTypeFollowsExtension(string resource, string contentType)
        {
            Assert.Equal(contentType, LocalizerHttpHandler.GetContentType(resource));
        }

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
    }
}
