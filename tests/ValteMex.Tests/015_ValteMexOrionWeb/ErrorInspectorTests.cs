/*
 * Checks that the core website inspector gives licence failures one shared title, gives no details
 * for an unrelated exception, and returns details carried inside an exception.
 */
using System;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.InformationService;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class ErrorInspectorTests
    {
        private static ErrorInspectorDetails Inspect(Exception ex)
        {
            return ErrorInspector.Inspect(null, ex, ErrorInspector.CoreUnhandledWebsiteInspector());
        }

        [Fact]
        public void LicenceFaultsShareOneTitleAndOtherErrorsFallThrough()
        {
            string licence = Inspect(new LicenseException("expired")).Title;
            Assert.Equal(licence, Inspect(new SwisQueryException("q", SwisQueryException.Reason.LicensingError, null)).Title);
            Assert.NotEqual(licence, Inspect(new SwisQueryException("q", SwisQueryException.Reason.Unknown, null)).Title);
            // A null result means the core inspector produced no details for this exception.
            Assert.Null(Inspect(new InvalidOperationException()));

            var carried = new ErrorInspectorDetails { Title = "prepared" };
            // The carrier's own details object is returned, not a copy.
            Assert.Same(carried, Inspect(new ErrorInspectorDetailsCarrier("x", carried)));
        }
    }
}
