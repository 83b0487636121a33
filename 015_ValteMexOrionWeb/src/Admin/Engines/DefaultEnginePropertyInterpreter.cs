/*
 * Turns a polling-engine property row into display text. The public entry point skips null rows
 * and passes the rest to an overridable hook, which the base class leaves empty. The standard
 * polling-engine subclass fills that hook: it replaces the row's name cell with a localized label
 * and its value cell with an HTML block built from the poller usage percentage. Above the warning
 * threshold the block also gets a warning or failure style, a limit note and a rendered purchase
 * button. A help link closes every block.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web.UI;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.UI;

namespace ValteMex.Orion.Web.Admin.Engines
{
	public class DefaultEnginePropertyInterpreter : IEnginePropertyInterpreter
	{
        /// <summary>
        /// Usage strictly above 85 adds the warning styling and extra content, and usage strictly
        /// above 100 switches the style to failure. For example, 85 stays plain, 90 gets the
        /// warning style and 101 gets the failure style.
        /// </summary>
        protected const int PollerLimitWarningScaleFactor = 85;
        protected const int PollerLimitReachedScaleFactor = 100;
        protected const string PropertyNameColumn = "PropertyName";
        protected const string PropertyValueColumn = "PropertyValue";

        public void InterpretProperty(DataRow data)
        {
            if (data == null)
            {
                return;
            }

            InterpretPropertyInternal(data);
        }

        /// <summary>
        /// The base version does nothing, so the base class leaves the row unchanged; subclasses
        /// override this hook to rewrite the row in place.
        /// </summary>
        protected virtual void InterpretPropertyInternal(DataRow data) { }
		
		protected virtual string BuildDefaultPollerThrottlingHtmlBlock(DataRow data)
        {
            // A null or DBNull value cell counts as 0 usage, which produces the plain block
            // without threshold content.
            decimal pollerUsagePercent = data[PropertyValueColumn] != null && data[PropertyValueColumn] != DBNull.Value ? Convert.ToDecimal(data[PropertyValueColumn]) : 0;
            string throttlingBlockDecoration = "<span>";
            
            if (pollerUsagePercent > PollerLimitWarningScaleFactor)
            {
                // The opening tag is built in two steps: the class attribute here, then the
                // closing quote and icon span in the next statement. In either branch, the single
                // trailing span appended near the end closes this outer span.
                throttlingBlockDecoration = 
                    "<span class='sw-suggestion " +
                     (pollerUsagePercent > PollerLimitReachedScaleFactor ? 
                      "sw-suggestion-fail" : 
                      "sw-suggestion-warn");

                throttlingBlockDecoration += "'><span class='sw-suggestion-icon'></span>";
            }

            StringBuilder decoratedPollerUsageValue = new StringBuilder();
            decoratedPollerUsageValue.Append(throttlingBlockDecoration);
            decoratedPollerUsageValue.Append(string.Format(Resources.WEBCODE_VB0_314, pollerUsagePercent));

            if (pollerUsagePercent > PollerLimitWarningScaleFactor)
            {
                decoratedPollerUsageValue.Append("<span class='sw-text-reset-small' style='font-weight: normal;'>");
                decoratedPollerUsageValue.Append(string.Format(
                    Resources.WEBCODE_VB0_315, PollerLimitReachedScaleFactor));
                decoratedPollerUsageValue.Append("</span>");
                var buyNewPollerButton = new LocalizableButtonLink();
                buyNewPollerButton.DisplayType = ButtonType.Small;
                buyNewPollerButton.NavigateUrl = BuyNewPollerLink;
                buyNewPollerButton.Target = "_blank";
                buyNewPollerButton.Text = Resources.WEBCODE_VB0_316;

                // The StringWriter wraps the same StringBuilder, so the button's rendered markup
                // is appended in place, right after the limit note.
                using (StringWriter stringWriter = new StringWriter(decoratedPollerUsageValue))
                {
                    using (HtmlTextWriter htmlTextWriter = new HtmlTextWriter(stringWriter))
                    {
                        buyNewPollerButton.RenderControl(htmlTextWriter);
                    }
                }

                decoratedPollerUsageValue.Append(" ");
            }

            decoratedPollerUsageValue.Append("<a href='");
            decoratedPollerUsageValue.Append(PollerStatusKbLink);
            decoratedPollerUsageValue.Append("' ");
            decoratedPollerUsageValue.AppendFormat(
                " target='_blank' class='sw-link' style='font-weight: normal;'>&#187; {0}</a>", 
                Resources.WEBDATA_AK0_404);

            decoratedPollerUsageValue.Append("</span>");

            return decoratedPollerUsageValue.ToString();
        }

        protected virtual string BuyNewPollerLink
        {
            get { return Resources.WEBJS_BUYNEWPOLLER_URL; }
        }

        protected virtual string PollerStatusKbLink
        {
            get
            {
                return string.Format(
                        "http://www.kb-vendor.example/documentation/kbloader.aspx?lang={0}&kb=3227",
                        Resources.CurrentHelpLanguage);
            }
        }
	}

    public class OrionStandardPollingEnginePropertyInterpreter : DefaultEnginePropertyInterpreter
    {
        protected override void InterpretPropertyInternal(DataRow data)
        {
            data[PropertyNameColumn] = Resources.WEBCODE_VB0_313;
            // The builder reads the cell's numeric value before this assignment replaces it with
            // HTML, so the row must still hold the raw percentage when this line runs.
            data[PropertyValueColumn] = BuildDefaultPollerThrottlingHtmlBlock(data);
        }
    }
}
