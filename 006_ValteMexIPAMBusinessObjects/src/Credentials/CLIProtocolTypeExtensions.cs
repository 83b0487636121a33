/*
 * Converts a stored integer to a CLIProtocolType, falling back to Telnet whenever the number
 * matches no defined member or the enum lookup throws, so callers always get a defined value.
 */
using System;

namespace ValteMex.IPAM.BusinessObjects.Credentials
{
    public static class CLIProtocolTypeExtensions
    {
        public static CLIProtocolType ToCLIProtocolType(this int value)
        {
            return ParseEnum(value, CLIProtocolType.Telnet);
        }

        private static TEnum ParseEnum<TEnum>(int value, TEnum defaultValue) where TEnum : struct
        {
            try
            {
                if (!Enum.IsDefined(typeof(TEnum), value))
                    return defaultValue;
                return (TEnum)Enum.ToObject(typeof(TEnum), value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
