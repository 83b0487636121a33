/*
 * Provides the choices for naming a map, as display text paired with ${Id}, ${Name} or ${Caption}
 * templates, and fills such a template from a container's property dictionary.
 */
namespace ValteMex.Orion.Web.Helpers
{
    using System;
    using System.Collections.Generic;

    using ValteMex.Orion.Core.Strings;

    public class MapHelper
    {
        #region Public Methods

        public static IEnumerable<KeyValuePair<string, string>> GetMapNameFormats()
        {
            // The first entry pairs its label with an empty template, which substitution leaves as
            // an empty string.
            return new[]
                {
                    new KeyValuePair<string, string>(Resources.LIBCODE_VB1_1, string.Empty),
                    new KeyValuePair<string, string>(Resources.LIBCODE_VB1_2, "${Id}"),
                    new KeyValuePair<string, string>(Resources.LIBCODE_VB1_3, "${Name}"),
                    new KeyValuePair<string, string>(Resources.LIBCODE_VB1_4, "${Caption}"),
                    new KeyValuePair<string, string>(Resources.LIBCODE_VB1_5, "Group ${Id}"),
                    new KeyValuePair<string, string>(Resources.LIBCODE_VB1_6, "Group ${Name}"),
                    new KeyValuePair<string, string>(Resources.LIBCODE_VB1_7, "Group ${Caption}")
                };
        }

        public static string SubstituteContainerProperties(IDictionary<string, object> properties, string input)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Id is converted with ToString, so it must be present and not null. Name and Caption
            // are cast with as, so a non-string value becomes null and Replace removes that
            // placeholder. For example, "Group ${Name}" with Name set to "Core" gives "Group
            // Core".
            return input
                .Replace("${Id}", properties["Id"].ToString())
                .Replace("${Name}", properties["Name"] as string)
                .Replace("${Caption}", properties["Caption"] as string);
        }

        #endregion
    }
}
