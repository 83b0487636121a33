/*
 * Joins a map of names to counts into a "count name, count name" list and places it at {0} of a
 * caller-supplied format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValteMex.Orion.Web.Helpers
{
    public static class LicensingHelper
    {
        public static string ComposeExceedementMessage(Dictionary<string, int> licenseExceedement, string messageFormat)
        {
            if (licenseExceedement == null)
            {
                throw new ArgumentNullException("licenseExceedement");
            }

            if (licenseExceedement.Count == 0)
            {
                return string.Format(messageFormat, string.Empty);
            }

            var sb = new StringBuilder();
            // Pairs compare by key and value, and keys are unique, so only the last entry skips
            // the separator. For example, {nodes:3, volumes:2} gives "3 nodes, 2 volumes".
            var lastCountedObject = licenseExceedement.Last();
            foreach (var pair in licenseExceedement)
            {
                sb.AppendFormat("{0} {1}", pair.Value, pair.Key);
                if (!pair.Equals(lastCountedObject))
                {
                    sb.Append(", ");
                }
            }

            return string.Format(messageFormat, sb.ToString());
        }
    }
}
