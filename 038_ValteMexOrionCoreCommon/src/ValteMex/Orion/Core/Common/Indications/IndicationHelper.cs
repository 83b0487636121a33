using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
    public static class IndicationHelper
    {
        /// <summary>
        /// The name the information service knows the kind by ("System.InstanceModified").
        /// </summary>
        public static string GetIndicationType(IndicationType type)
        {
            switch (type)
            {
                case IndicationType.IndicationType_System_InstanceModified:
                case IndicationType.Modify_InstanceModified:
                    return "System.InstanceModified";
                case IndicationType.Notification_AccountModification:
                    return "Orion.AccountModification";
                default:
                    return "System.BlanketNotification";
            }
        }

        /// <summary>
        /// The properties of a new indication: its id and time.
        /// </summary>
        public static PropertyBag GetIndicationProperties()
        {
            return new PropertyBag
            {
                { "IndicationId", Guid.NewGuid() },
                { "IndicationTime", DateTime.UtcNow }
            };
        }
    }
}
