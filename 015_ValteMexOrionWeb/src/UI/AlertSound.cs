/*
 * Renders a hidden, auto-starting embed for the alert sound set in the user's profile, only when
 * SetAlert has seen a trigger time later than the last one remembered. The last trigger time is
 * written to a cookie when the browser supports cookies, and is always written to session state.
 * SetAlert must run before rendering in the same request for the sound to play.
 */
using System;
using System.Web.Caching;
using System.Web;
using System.Web.UI;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Web.UI
{
    public class AlertSound : Control
    {
        /// <summary>
        /// Read in a field initializer, so the control must be constructed while an HTTP context
        /// with a profile is current.
        /// </summary>
        private string sound = (string)HttpContext.Current.Profile["AlertSound"];
        private const string SessionKey = "LatestAlertTriggerTime";
        private const string CookiesKey = "TriggerTimeCook";

        private bool playSound;

        protected DateTime? LastTriggerTime
        {
            get
            {
                DateTime temp;
                // The cookie takes priority; session state is used when cookies are unsupported,
                // absent or unparsable.
                if (Page.Request.Browser.Cookies
                    && Page.Request.Cookies[CookiesKey] != null 
                    && DateTime.TryParse(Page.Request.Cookies[CookiesKey].Value, out temp))
                {
                    return temp;
                }

                return (DateTime?)Page.Session[SessionKey];
            }
            set
            {
                if (Page.Request.Browser.Cookies)
                {
                    // Pads the millisecond to three digits after the default DateTime text: 7
                    // gives "007", 45 gives "045", and 123 gives "123". A null value writes
                    // DateTime.MinValue's text instead.
                    Page.Response.Cookies[CookiesKey].Value = value.HasValue
                        ? string.Format("{0}.{1}", value, (value.Value.Millisecond / 10 == 0 ? "00" + value.Value.Millisecond : value.Value.Millisecond / 100 == 0 ? "0" + value.Value.Millisecond : "" + value.Value.Millisecond))
                        : DateTime.MinValue.ToString();

                    Page.Response.Cookies[CookiesKey].Expires = DateTime.Now.AddDays(7);
                }

                // still keep it, in case UI was loaded by older JS dialog
                Page.Session[SessionKey] = value;
            }
        }

        public override void RenderControl(HtmlTextWriter writer)
        {
            if (playSound && !string.IsNullOrEmpty(sound))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Src, "/NetPerfMon/Sounds/" + sound);
                writer.AddAttribute("autostart", "true");
                writer.AddAttribute(HtmlTextWriterAttribute.Width, "0");
                writer.AddAttribute(HtmlTextWriterAttribute.Height, "0");
                writer.RenderBeginTag(HtmlTextWriterTag.Embed);
                writer.RenderEndTag();
            }
        }

        public void SetAlert(DateTime time)
        {
            // A first alert, or one newer than the stored time, both records the time and arms
            // playback. An equal or older time leaves playSound unchanged.
            if (LastTriggerTime == null || LastTriggerTime < time)
            {
                LastTriggerTime = time;
                playSound = true;
            }
        }
    }
}
