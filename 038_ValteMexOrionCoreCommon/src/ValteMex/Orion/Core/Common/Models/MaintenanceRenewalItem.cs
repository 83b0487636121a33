using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Models.NotificationItem;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A notification that a module's maintenance is due for renewal.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class MaintenanceRenewalItem : NotificationItemBase
    {
        /// <summary>
        /// The id of the maintenance-renewal notification type.
        /// </summary>
        public static readonly Guid MaintenanceRenewalsTypeGuid = new Guid("4f6c9d0e-0b1a-4a53-9a43-6f2a6b1e7c55");

        [DataMember] public string ProductTag { get; set; }
    }
}
