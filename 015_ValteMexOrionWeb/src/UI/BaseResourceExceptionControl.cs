/*
 * Base control for a resource that failed to render. It holds the exception or message, optional
 * error details and an edit-URL override, and InspectError turns these into error details that it
 * passes to OrionErrorPageBase.CacheError.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ValteMex.Orion.Web.UI
{
    public abstract class BaseResourceExceptionControl : BaseResourceControl
    {
        #region Properties

        public ErrorInspectorDetails ErrorDetails { get; set; }

        private Exception exception;
        public Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }
        
        private string message;
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        private bool allowRemove;
        public bool AllowRemove
        {
            get { return allowRemove; }
            set { allowRemove = value; }
        }

        private string editUrl;
        /// <summary>
        /// Falls back to the base edit URL until SetEditUrl stores a non-empty value; this override
        /// has no setter.
        /// </summary>
        public override string EditURL
        {
            get
            {
                if (string.IsNullOrEmpty(editUrl))
                {
                    return base.EditURL;
                }

                return editUrl;
            }
        }

        #endregion

        #region Methods

        public void SetEditUrl(string editUrl)
        {
            this.editUrl = editUrl;
        }

        /// <summary>
        /// Returns at once when ErrorDetails is already set. Otherwise inspection is tried on the
        /// exception, then on its inner exception, and finally the exception is wrapped as it is.
        /// Without an exception, the Message text becomes a new Exception. Every path that gets
        /// past the first check caches the result.
        /// </summary>
        public void InspectError()
        {
            if (ErrorDetails != null)
                return;

            // try to initialize the error information
            if (Exception != null)
            {
                ErrorDetails =
                    ErrorInspector.Inspect(this.Context, Exception, ErrorInspector.CoreUnhandledWebsiteInspector()) ??
                    ErrorInspector.Inspect(this.Context, Exception.InnerException, ErrorInspector.CoreUnhandledWebsiteInspector()) ??
                    new ErrorInspectorDetails() { Error = Exception };
            }
            else
            {
                ErrorDetails = new ErrorInspectorDetails() { Error = new Exception(message) };
            }

            OrionErrorPageBase.CacheError(this.Context, ErrorDetails);
        }

        #endregion
    }
}
