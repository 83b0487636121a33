/*
 * Exception that carries error details and sets their Error to itself, so the details report this
 * exception's own type and site.
 */
using System;

namespace ValteMex.Orion.Web
{
    [Serializable]
    public class ErrorInspectorDetailsCarrier : Exception
    {
        public ErrorInspectorDetails Details
        {
            get;
            private set;
        }

        public ErrorInspectorDetailsCarrier(string message, ErrorInspectorDetails details)
            : base(message)
        {
            this.Details = details;
            this.Details.Error = this;
        }
    }
}
