/*
 * Carries one notification of the bar. KnownType lets WCF send a MaintenanceRenewalItem where this
 * base type is declared.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.NotificationItem
{
    /// <summary>
    /// One notification of the website's notification bar.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    [KnownType(typeof(MaintenanceRenewalItem))]
    public class NotificationItemBase
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string Url { get; set; }
    }
}
