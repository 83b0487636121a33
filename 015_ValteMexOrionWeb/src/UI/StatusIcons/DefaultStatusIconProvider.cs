/*
 * Maps an entity type name and a numeric status to the URL of a status icon image. The constructor
 * initialises StatusInfo before any lookup. Both GetImagePath overloads check their arguments and
 * delegate to GetImagePathInternal. GetImagePathInternal turns the status into an icon postfix and
 * fills an entity-specific path pattern, prefixing "Small-" for small icons.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.ServiceModel.Activation;
using System.ServiceModel;
using ValteMex;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using System.ComponentModel;

using ValteMex.Orion.Web;
using ValteMex.Orion.Web.UI.StatusIcons;

using ValteMex.Shared;

namespace ValteMex.Orion.Web.UI.StatusIcons
{
    internal class DefaultStatusIconProvider : StatusIconProviderBase
    {
        private Log log = new Log();
        /// <summary>
        /// Exposed through EntityNames and matched one-for-one by the switch cases. The empty name
        /// selects the empty icon.
        /// </summary>
        string[] defaultEntityNames = new string[] 
        {
            "",
            "Orion.APM.Application",
            "Orion.APM.Component",
            "Orion.Groups", 
            "Orion.Nodes", 
            "Orion.NPM.Interfaces", 
            "Orion.Volumes",
            "Orion.IpSla.Operations",
            "DynamicQuery"
        };

        public DefaultStatusIconProvider()
        {
            StatusInfo.Init(new StatusInfoProvider(),log);            
        }

        public override IEnumerable<string> EntityNames
        {
            get
            {
                return defaultEntityNames;
            }
        }

        public override string GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize)
        {
            if (entityName == null)
            {
                throw new ArgumentException("entityName", "Parameter can't be null.");
            }

            return GetImagePathInternal(entityName, entityStatus, imageSize, null);
        }

        /// <summary>
        /// The hint must be non-null here, and only node icons use it.
        /// </summary>
        public override string GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize, string hint)
        {
            if (entityName == null)
            {
                throw new ArgumentException("entityName", "Parameter can't be null.");
            }

            if (hint == null)
            {
                throw new ArgumentNullException("hint", "Parameter can't be null.");
            }

            return GetImagePathInternal(entityName, entityStatus, imageSize, hint);
        }

        protected string GetImagePathInternal(string entityName, int entityStatus, StatusIconSize imageSize, string hint)
        {
            StatusInfo statusInfo = StatusInfo.GetStatus(entityStatus);
            string sizeDir = (imageSize == StatusIconSize.Small) ? "Small-" : "";
            string imagePath = null;
            switch (entityName)
            {
                case "":
                    imagePath = string.Format("/Orion/images/StatusIcons/{0}EmptyIcon.gif", sizeDir); break;
                case "Orion.APM.Application":
                    // Critical and warning application icons get "Up-", and "warning" is renamed
                    // to "Warn". For example, a small warning icon becomes
                    // "/Orion/APM/Images/StatusIcons/Small-App-Up-Warn.gif".
                    string appStatusSign = statusInfo.IconPostfix.Equals("critical", StringComparison.OrdinalIgnoreCase) ||
                            statusInfo.IconPostfix.Equals("warning", StringComparison.OrdinalIgnoreCase) ?
                            "Up-" : "";
                    imagePath = string.Format("/Orion/APM/Images/StatusIcons/{0}App-{1}{2}.gif",
                        sizeDir, appStatusSign, (statusInfo.IconPostfix == "warning") ? "Warn" : statusInfo.IconPostfix); break;
                case "Orion.APM.Component":
                    string compStatusSign = statusInfo.IconPostfix.Equals("critical", StringComparison.OrdinalIgnoreCase) ||
                            statusInfo.IconPostfix.Equals("warning", StringComparison.OrdinalIgnoreCase) ?
                            "Up-" : "";
                    imagePath = string.Format("/Orion/APM/Images/StatusIcons/Components/{0}{1}{2}.gif",
                        sizeDir, compStatusSign, (statusInfo.IconPostfix == "warning") ? "Warn" : statusInfo.IconPostfix); break;
                case "Orion.Groups":
                    imagePath = string.Format("/Orion/images/StatusIcons/Containers/{0}{1}.gif", sizeDir, statusInfo.IconPostfix); break;
                case "Orion.Nodes":
                    // The hint is appended straight after the postfix. With no hint, postfix
                    // "critical" at normal size gives "/Orion/images/StatusIcons/critical.gif".
                    imagePath = string.Format("/Orion/images/StatusIcons/{0}{1}{2}.gif", sizeDir, statusInfo.IconPostfix, hint ?? ""); break;
                case "Orion.NPM.Interfaces":
                    imagePath = string.Format("/Orion/images/StatusIcons/{0}{1}.gif", sizeDir, statusInfo.IconPostfix); break;
                case "Orion.Volumes":
                    imagePath = string.Format("/Orion/images/StatusIcons/{0}{1}.gif", sizeDir, statusInfo.IconPostfix); break;
                case "Orion.IpSla.Operations":
                    // Unlike the APM cases, the sign has no hyphen and "warning" is not renamed.
                    // For example, small "warning" gives
                    // "/Orion/Voip/images/OperationStatusIcons/Small-Upwarning.gif".
                    string opSign = statusInfo.IconPostfix.Equals("critical", StringComparison.OrdinalIgnoreCase) || 
                                    statusInfo.IconPostfix.Equals("warning", StringComparison.OrdinalIgnoreCase) ? 
                                    "Up" : "";
                    imagePath = string.Format("/Orion/Voip/images/OperationStatusIcons/{0}{1}{2}.gif",
                        sizeDir, opSign, statusInfo.IconPostfix); break;
                case "DynamicQuery":
                    // A fixed icon that ignores both status and size.
                    imagePath = "/Orion/images/Icon.DynamicQuery.gif"; break;
            }

            // Entity names not handled by any case return null.
            return imagePath;
        }
    }
}
