using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A kind of notification: how it is shown and who may see it.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class NotificationItemType
    {
        /// <summary>
        /// The rights a user needs to see a kind of notification.
        /// </summary>
        public enum Roles
        {
            Admin,
            NodeManagement,
            Customization,
            EventAcknowledging
        }

        [DataMember] public Guid Id { get; set; }
        [DataMember] public string TypeName { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string Icon { get; set; }
        [DataMember] public string Caption { get; set; }
        [DataMember] public string DetailsCaption { get; set; }
        [DataMember] public string DetailsUrl { get; set; }
        [DataMember] public NotificationTypeDisplayAs DisplayAs { get; set; }
        [DataMember] public List<Roles> RequiredRoles { get; set; }
    }
}
