using System;
using System.IO;
using System.Web;

using ValteMex.Netflow.Web.DAL.CBQoS;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Web
{
    /// <summary>
    /// Resolves icon URLs under the site root by probing the web server's file system, falling back
    /// to a default icon.
    /// </summary>
    public static class IconPathHelper
    {
        public static readonly string CBQOS_ICON_DIRECTORY_PATH = "/Orion/TrafficAnalysis/images/CBQoS/{0}";

        public static readonly string ICON_POLICY_DIRECTION_INPUT = "CBQoS_input";
        public static readonly string ICON_POLICY_DIRECTION_OUTPUT = "CBQoS_output";

        private const string CLASS_MAP_DEFAULT = "class-default";
        private const string ICON_CLASS_MAP_DEFAULT = "class-map-default";
        private const string ICON_CLASS_MAP = "CBQoS_class";
        private const string ICON_CBQOS_POLICY = "CBQoS_policy";


        /// <summary>
        /// Verifies if icon with specified name exist and return path to it. If it doesn't, return default icon path.
        /// </summary>
        /// <param name="path">Format to icon path</param>
        /// <param name="iconName">icon name (can contains {0} formatString) icon extensions (.gif,.png or .jpg)</param>
        /// <returns>path to icon</returns>
        public static string VerifyIconPath(string path, object iconName, string defaultIcon)
        {
            // Extensions are tried in this order, so a .png wins over a .gif or .jpg with the same
            // base name.
            string[] extensions = new string[] { ".png", ".gif", ".jpg" };
            // The path format's {0} receives the icon name, e.g.
            // "/Orion/TrafficAnalysis/images/CBQoS/{0}" with "CBQoS_class" gives
            // ".../CBQoS/CBQoS_class" before an extension is appended.
            string iconNameFormat = string.Format(path, iconName);

            foreach (string ext in extensions)
            {
                // Any failure to map or probe a candidate, including no current HttpContext, is
                // swallowed and the next extension is tried.
                try
                {
                    string fullIconName = iconNameFormat + ext;
                    if (File.Exists(HttpContext.Current.Server.MapPath(fullIconName)))
                        return fullIconName;
                }
                catch (Exception)
                {
                }
            }

            // The fallback is formatted without an extension, so the default name must carry its
            // own, as "default.gif" does.
            return string.Format(path, defaultIcon);
        }

        /// <summary>
        /// Verifies if icon with specified name exist and return path to it. If it doesn't, return default icon path.
        /// </summary>
        /// <param name="path">Format to icon path</param>
        /// <param name="iconName">icon name (can contains {0} formatString) icon extensions (.gif,.png or .jpg)</param>
        /// <returns>path to icon</returns>
        public static string VerifyIconPath(string path, object iconName)
        {
            return VerifyIconPath(path, iconName, "default.gif");
        }

        /// <summary>
        /// Gets Classmap icon according to class-map-name
        /// </summary>
        /// <param name="pClassMapName">class-map-name</param>
        /// <returns>image path</returns>
        public static string GetIconClassMap(object pClassMapName)
        {
            // Throws on a null class-map name; only the default class name, compared ignoring
            // case, gets its own icon.
            string className = pClassMapName.ToString();
            
            if (String.Compare(className,CLASS_MAP_DEFAULT,StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return (GetCBQoSIconPath(ICON_CLASS_MAP_DEFAULT));
            }

            return (GetCBQoSIconPath(ICON_CLASS_MAP));
        }

        /// <summary>
        /// Gets classmap default icon path
        /// </summary>
        /// <returns>image path</returns>
        public static string GetIconClassMap()
        {
            return (GetCBQoSIconPath(ICON_CLASS_MAP));
        }

        /// <summary>
        /// Gets CBQoS icon path
        /// </summary>
        /// <param name="pIconName">icon name</param>
        /// <returns>image path</returns>
        public static string GetCBQoSIconPath(string pIconName)
        {
            return VerifyIconPath(CBQOS_ICON_DIRECTORY_PATH, pIconName);
        }

        /// <summary>
        /// Gets policy default icon path
        /// </summary>
        /// <returns>image path</returns>
        public static string GetCBQoSIconPolicyPath()
        {
            return VerifyIconPath(CBQOS_ICON_DIRECTORY_PATH, ICON_CBQOS_POLICY);
        }

        /// <summary>
        /// Returns path to image of input or output image. PolicyDirection (0 = Input, 1 = Output)
        /// </summary>
        /// <param name="pDirection">0 - input policy, 1 - output policy</param>
        /// <returns>path to input or output icon.</returns>
        public static string GetIconCMDirection(object pDirection)
        {
            if (pDirection != null)
            {
                // Convert.ToInt16 accepts any numeric boxed value, so 32- and 64-bit direction
                // columns map to the same enum.
                CBQoSPolicyDirection policy = (CBQoSPolicyDirection)Convert.ToInt16(pDirection);
                if (policy == CBQoSPolicyDirection.Input)
                {
                    return GetCBQoSIconPath(ICON_POLICY_DIRECTION_INPUT);
                }
                else if (policy == CBQoSPolicyDirection.Output)
                {
                    return GetCBQoSIconPath(ICON_POLICY_DIRECTION_OUTPUT);
                }
            }
            // Empty string for a null direction or one that is neither input nor output.
            return "";
        }


        /// <summary>
        /// Return policy direction name reutrned as a tite
        /// </summary>
        /// <param name="pDirection">CBQoSPolicyDirection 32 or 64 bit</param>
        /// <param name="pPolicyName">Policy map name (could be a null)</param>
        /// <returns>title as string</returns>
        public static string GetDirectionTitle(object pDirection, object pPolicyName)
        {
            // A null policy name also yields an empty title, not a title with a blank name.
            if (pDirection == null || pPolicyName == null)
            {
                return "";
            }

            CBQoSPolicyDirection policy = (CBQoSPolicyDirection)Convert.ToInt16(pDirection);
            string name = pPolicyName.ToString();
            string dirStr;
            if (policy == CBQoSPolicyDirection.Input)
            {
                dirStr = Resources.NTALIBCODE_AK0_3;
            }
            else if (policy == CBQoSPolicyDirection.Output)
            {
                dirStr = Resources.NTALIBCODE_AK0_4;
            }
            else
            {
                // Any direction other than input or output gets a generic direction label rather
                // than an error.
                dirStr = Resources.NTALIBCODE_AK0_5;
            }
            return string.Format(Resources.NTALIBCODE_AK0_2, dirStr, name);
        }
    }
}
