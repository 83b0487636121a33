/*
 * Maps values of two NetFlow enums to localized resource strings, using one switch per enum. A
 * value with no case, such as an integer cast to the enum, throws InvalidOperationException naming
 * the enum and the value. Any new enum member therefore needs its own case here.
 */
namespace ValteMex.Netflow.Web.Utility
{
    using System;
    using ValteMex.Netflow.Strings;
    using ValteMex.Orion.NetFlow;

    public static class EnumHelper
    {
        public static string GetLocalizedText(ApplicationProtocol value)
        {
            switch (value)
            {
                case ApplicationProtocol.None:
                    return Resources.ApplicationProtocol_None;
                case ApplicationProtocol.TCP:
                    return Resources.ApplicationProtocol_TCP;
                case ApplicationProtocol.UDP:
                    return Resources.ApplicationProtocol_UDP;
                case ApplicationProtocol.Both:
                    return Resources.ApplicationProtocol_Both;
                default:
                    throw new InvalidOperationException(string.Format("Localized text for {0} value:{1} is not available.", "ApplicationProtocol", value));
            }
        }

        public static string GetLocalizedText(ConditionDirection value)
        {
            switch (value)
            {
                case ConditionDirection.Source:
                    return Resources.ConditionDirection_Source;
                case ConditionDirection.Destination:
                    return Resources.ConditionDirection_Destination;
                case ConditionDirection.Both:
                    return Resources.ConditionDirection_Both;
                default:
                    throw new InvalidOperationException(string.Format("Localized text for {0} value:{1} is not available.", "ConditionDirection", value));
            }
        }
    }
}
