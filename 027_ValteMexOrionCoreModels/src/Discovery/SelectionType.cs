/*
 * Named, ordered selection option tied to a type parameter, whose TypeName is the parameter's
 * simple type name; for example, SelectionType<DiscoveredPoller> gives "DiscoveredPoller".
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.Discovery
{
    [Serializable]
    public class SelectionType<T> :ISelectionType
    {
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public uint Order { get; set; }
        public string TypeName { get { return typeof (T).Name; } }
        [DataMember]
        public  SelectActionType ActionType { get;  set; }

        /// <summary>
        /// A null name throws ArgumentNullException and an empty name throws ArgumentException; the
        /// action defaults to Select.
        /// </summary>
        public SelectionType(string displayName, uint order)
        {
            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }
            if (string.IsNullOrEmpty(displayName))
            {
                throw new ArgumentException("displayName is empty string");
            }
            DisplayName = displayName;
            Order = order;
            ActionType = SelectActionType.Select;
        }

        /// <summary>
        /// Runs the same checks through the two-argument constructor, then replaces the default
        /// action.
        /// </summary>
        public SelectionType(string displayName, uint order, SelectActionType actionType) : this(displayName, order)
        {
            ActionType = actionType;
        }
    }
}
