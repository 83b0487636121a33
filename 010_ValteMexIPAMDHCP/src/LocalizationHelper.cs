/*
 * Turns an enum value into display text by looking up a resource string keyed by the enum type and
 * member name. If no such string exists, it falls back to the member name itself.
 */
using System;
using System.Globalization;
using System.Resources;

namespace ValteMex.IPAM.DHCP
{
    public class LocalizationHelper
    {
        public static string GetEnumDisplayString(Type EnumType, object value, ResourceManager mgr, CultureInfo culture)
        {
            if (EnumType == null)
                throw new ArgumentNullException("EnumType", "Enum Type must not be null.");
            if (value == null)
                throw new ArgumentNullException("value", "value to convert must not be null.");

            // A null manager or culture falls back to the Strings resources, so the two-argument
            // overload always resolves against them.
            mgr = mgr ?? Strings.ResourceManager;
            culture = culture ?? Strings.Culture;

            //convert the value to a string, ie ErrorCodes Enum_ErrorCodes_DHCP_NETWORK_INIT_FAILED or 18803
            string EnumValue = Enum.GetName(EnumType, value);
            // EnumType.Name is the simple type name without its namespace, so enums with the same
            // name in different namespaces share keys. A resource found under the key that is not
            // a string is treated as a miss.
            object lookup = mgr.GetObject(string.Format("Enum_{0}_{1}", EnumType.Name, EnumValue), culture);

            //if we didn't find the object, return the original value
            if (lookup != null && lookup is string)
                return (string)lookup;
            else
                return EnumValue;
        }

        public static string GetEnumDisplayString(Type EnumType, object value)
        {
            // Passing nulls makes the full overload use the default Strings manager and culture.
            return GetEnumDisplayString(EnumType, value, null, null);
        }
    }
}
