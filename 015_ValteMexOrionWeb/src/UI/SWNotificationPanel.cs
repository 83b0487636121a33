/*
 * Web control that renders the notification banner for the current user. During OnInit it works
 * out the user's roles from profile flags. At render time it asks NotificationItemsManager for the
 * messages those roles may see, and writes them as an HTML table with an acknowledge button per
 * message and one close-all image. OnInit must run first so UserRoles is filled, and so
 * NotificationPanel.js is included to supply the acknowledge functions the emitted handlers call.
 */
using System;
using System.Collections.Generic; 
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Models.NotificationItem;
using ValteMex.Orion.Core.Strings;

using ValteMex.Logging;

namespace ValteMex.Orion.Web.UI
{
    public class SWNotificationPanel : WebControl
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Filled once in OnInit, with one entry for each permission flag set in the profile.
        /// </summary>
        private ICollection<NotificationItemType.Roles> UserRoles { get; set; }

        /// <summary>
        /// Logs the exception without rethrowing it.
        /// </summary>
        protected void BusinessLayerExceptionHandler(Exception ex)
        {
            _log.Error(ex);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            GetUserRoles();

            OrionInclude.CoreFile("NotificationPanel.js");
        }

        /// <summary>
        /// Does nothing. Messages are read when AsHtml runs during rendering.
        /// </summary>
        [Obsolete("Notification system now collects notification after controls and pages execute")]
        public void RefreshControls()
        {
            
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(AsHtml());
        }

        /// <summary>
        /// Overridden so that a hidden panel writes nothing. When visible, it writes AsHtml
        /// directly instead of going through Render.
        /// </summary>
        public override void RenderControl(HtmlTextWriter writer)
        {
            if (!Visible)
            {
                return;
            }
            writer.Write(AsHtml());
        }

        private void GetUserRoles()
        {
            var profile = HttpContext.Current.Profile;
            UserRoles = new List<NotificationItemType.Roles>();

            // Convert.ToBoolean turns a null value into false, so a missing flag grants no role.
            if ((Convert.ToBoolean(profile.GetPropertyValue("AllowAdmin"))))
            {
                UserRoles.Add(NotificationItemType.Roles.Admin);
            }
            if ((Convert.ToBoolean(profile.GetPropertyValue("AllowNodeManagement"))))
            {
                UserRoles.Add(NotificationItemType.Roles.NodeManagement);
            }
            if ((Convert.ToBoolean(profile.GetPropertyValue("AllowCustomize"))))
            {
                UserRoles.Add(NotificationItemType.Roles.Customization);
            }
            if ((Convert.ToBoolean(profile.GetPropertyValue("AllowEventClear"))))
            {
                UserRoles.Add(NotificationItemType.Roles.EventAcknowledging);
            }
        }

        private string AsHtml()
        {
            var result = new StringBuilder();
            // The current UTC time is wrapped in double quotes so it drops into the generated
            // JavaScript calls as a string argument. Every button in one render shares this value.
            var lastCheckUnixTime = string.Format("\"{0}\"", DateTime.UtcNow);

            var notificationMessages = NotificationItemsManager.GetNotificationMessages(UserRoles);
            // With no messages, the result is an empty string and nothing is written.
            if (notificationMessages.Count > 0)
            {

                result.Append(string.Format("<table id='availableUpdates' class='AvailableUpdates'><tr><td style='width: 1px;' class='AvailableUpdatesIcon'><img src=\"{0}\" class='NotifImage' alt=''/></td><td id='availableUpdatesContainer'>", NotificationItemsManager.GetNotificationImageLink(notificationMessages)));

                Guid typeOrItemID;
                string ackFunctionCall;
                
                foreach (var message in notificationMessages)
                {
                    // A message acknowledged by item sends its own ID to the item-level function.
                    // Any other message sends its type ID to the type-level function.
                    typeOrItemID = message.AcknowledgeUsingItemId() ? message.GetNotificationId() : message.GetTypeId();
                    ackFunctionCall = message.AcknowledgeUsingItemId() ? "AcknowledgeNotificationItemById" : "AcknowledgeNotificationItemsByType";
                    var linkDetails = message.GetDetailsPageLink();
                    var linkString = string.Empty;
                    if (!string.IsNullOrEmpty(linkDetails))
                    {
                        string separator = string.Empty;
                        // A javascript: details link is moved into an onclick handler ending in
                        // return false, and the href becomes "#". For example,
                        // "javascript:ShowInfo()" gives href '#' with onclick 'ShowInfo();return
                        // false;'.
                        if ((linkDetails.StartsWith("javascript:")))
                        {
                            separator = string.Format(" onclick='{0};return false;'", linkDetails.Substring("javascript:".Length));
                            linkDetails = "#";
                        }
                        linkString = string.Format("&nbsp;<span>&#0187;</span>&nbsp;<a href='{0}'{1}>{2}</a>", linkDetails, separator, message.GetDetailsPageLinkCaption());
                    }

                    result.AppendFormat(@"
			<div class='NotificationMess'>
             <input type='hidden' name='ImageLink' value='{0}' />
             <span><b>{1}</b>{2}&nbsp;&nbsp;", 
                             message.GetImageLink(),
                             message.GetNotificationMessage(),
                             linkString);

                    // The button renders into the same StringBuilder through a StringWriter
                    // wrapped around it. Flush pushes the button markup in before the closing span
                    // is appended.
                    using (var stringWriter = new StringWriter(result))
                    using (var writer = new HtmlTextWriter(stringWriter))
                    using (var closeButton = new LocalizableButtonLink()
                    {
                        DisplayType = ButtonType.Small,
                        LocalizedText = CommonButtonType.CustomText,
                        Text = Resources.LIBCODE_PCC_5,
                        NavigateUrl = "javascript:void(0);"
                    })
                    {
                        // This produces, for example, AcknowledgeNotificationItemById(this,
                        // '<id>', "<utc time>");, with the time already carrying its own quotes.
                        closeButton.Attributes["onclick"] = string.Format("{0}(this, '{1}', {2});", ackFunctionCall, typeOrItemID, lastCheckUnixTime);
                        closeButton.RenderControl(writer);
                        writer.Flush();
                    }

                    result.Append("</span></div>");

                }

                // The close-all image passes the same timestamp as the per-message buttons.
                result.Append(string.Format("</td><td style='width:10px; text-align:right; vertical-align: top;'><img alt='{1}' style='cursor: pointer;' src=\"/Orion/images/NotificationImages/notification_close_button.gif\" onclick='AcknowledgeAllNotificationItems(this, {0});'/></td></tr></table>", lastCheckUnixTime, Resources.LIBCODE_PCC_6));

            }

            return result.ToString();
        }
    }
}
