/*
 * Sorts a path into a resource category by its file extension, trimmed and ignoring case, so
 * "Logo.PNG" is an Image and "site.css" a stylesheet. Any extension not listed, including none at
 * all, gives Framework, because the default branch always overwrites the initial Other. A null
 * path throws when the null extension is trimmed.
 */
using System;
using System.Web;
using System.Web.SessionState;
using ValteMex.Orion.Core.Common.i18n;
using System.Web.Caching;
using System.Web.UI;
using System.IO;
using ValteMex.Orion.Web.UI.Localizer;

namespace ValteMex.Orion.Web.UI.Localizer
{
    public static class PathFinder
    {
        public enum ResourceType
        {
            Framework,
            JavaScript,
            CascadingStyleSheet,
            Image,
            TextOrHtml,
            Other
        }

        public static ResourceType GetResourceType (string path)
        {
            ResourceType retVal = ResourceType.Other;
            switch (Path.GetExtension (path).Trim ().ToLowerInvariant ())
            {
                case ".gif":
                case ".jpeg":
                case ".jpg":
                case ".tif":
                case ".tiff":
                case ".png":
                case ".bmp":
                    retVal = ResourceType.Image;
                    break;

                case ".htm":
                case ".html":
                case ".txt":
                    retVal = ResourceType.TextOrHtml;
                    break;

                case ".css":
                    retVal = ResourceType.CascadingStyleSheet;
                    break;

                case ".js":
                    retVal = ResourceType.JavaScript;
                    break;

                default:
                    retVal = ResourceType.Framework;
                    break;
            }
            return retVal;
        }
    }
}
