using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
    /// <summary>
    /// Represents selection (used for pre/post discovery plugins).
    /// </summary>
    [Serializable]
    public class TagSelectionType : Interfaces.ISelectionType
    {
        /// <summary>
        /// gets or sets display name
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// gets or sets order
        /// </summary>
        [DataMember]
        public uint Order { get; set; }

        /// <summary>
        /// gets type name.
        /// </summary>
        [DataMember]
        public string TypeName { get; private set; }

        /// <summary>
        /// gets or sets select action type
        /// </summary>
        [DataMember]
        public SelectActionType ActionType { get; set; }

        /// <summary>
        /// Creation of new selection.
        /// </summary>
        /// <param name="displayName">display name</param>
        /// <param name="typeName">type name</param>
        /// <param name="order">order</param>
        public TagSelectionType(string displayName, string typeName, uint order)
        {
            // Null and empty are rejected separately so callers get ArgumentNullException or
            // ArgumentException to match the case.
            if (displayName == null) throw new ArgumentNullException("displayName");
            if (displayName == String.Empty) throw new ArgumentException("displayName is empty");

            if (typeName == null) throw new ArgumentNullException("typeName");
            if (typeName == String.Empty) throw new ArgumentException("typeName is empty");

            DisplayName = displayName;
            TypeName = typeName;
            Order = order;
            // Selection defaults to Select; the four-argument constructor overrides it.
            ActionType = SelectActionType.Select;
        }


        /// <summary>
        /// Creation of new selection with specific action
        /// </summary>
        /// <param name="displayName">display name</param>
        /// <param name="typeName">type name</param>
        /// <param name="order">order</param>
        /// <param name="actionType">select action type</param>
        public TagSelectionType(string displayName, string typeName, uint order, SelectActionType actionType)
            : this(displayName, typeName, order)
        {
            ActionType = actionType;
        }

        /// <summary>
        /// Any tag
        /// </summary>
        public const string AnyTag = "ANY";
    }
}
