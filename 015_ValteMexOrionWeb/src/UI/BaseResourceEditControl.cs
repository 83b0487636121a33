using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// Base for resource edit controls; Init and Load exceptions are logged and swallowed so a
    /// faulty editor does not break the page.
    /// </summary>
    public abstract class BaseResourceEditControl : UserControl
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Public fields, presumably set by the hosting page before the control is used; this class
        /// never sets them.
        /// </summary>
        public ResourceInfo Resource;
        public string NetObjectID;

        /// <summary>
        /// Should be overriden to return control's properties set from updated values from UI controls.
        /// </summary>
        /// <example>
        /// return new Dictionary<string, object> { { "Period", PeriodDropDown.SelectedValue } };
        /// </example>
        public abstract Dictionary<string, object> Properties { get; }

        /// <summary>
        /// Should be overriden in case there is a need to set resource's title different from default.
        /// </summary>
		public virtual string DefaultResourceTitle { get { return string.Empty; } }

        /// <summary>
        /// Should be overriden in case there is a need to set resource's subtitle different from default.
        /// </summary>
		public virtual string DefaultResourceSubTitle { get { return string.Empty; } }

		/// <summary>
		/// Should be overriden in case subtitle doesn't fit for any reason, i.e. you have no space on edit resource page.
		/// </summary>
		public virtual bool ShowSubTitle { get { return true; } }

		/// <summary>
		/// Should be overriden in case there is a need to show specific hover message with subtitle
		/// </summary>
		public virtual bool ShowSubTitleHintMessage { get { return false; } }

		/// <summary>
		/// Message to be sohown on subtitle hover, needs also ShowSubTitleHintMessage to be overriden
		/// </summary>
		public virtual string SubTitleHintMessage { get { return string.Empty; } }

        /// <summary>
        /// Override to perform actions on Init event:
        /// http://msdn.microsoft.com/en-us/library/system.web.ui.control.init.aspx
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Exceptions from handlers on this event are logged and stop any later handlers, but
            // the page keeps going.
            try
            {
                base.OnInit(e);
            }
            catch (Exception ex)
            {
                _log.Error("Exception while initializing resource",ex);
            }
        }

        /// <summary>
        /// Override to perform actions on Load event.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {

            // As in OnInit, a Load failure is logged and not rethrown, so the control may render
            // partly initialised.
            try
            {
                base.OnLoad(e);
            }
            catch (Exception ex)
            {
                _log.Error("Exception while loading resource", ex);
            }
        }
    }
}
