/*
 * Holds an identifier and a display name as a data-contract object that is serialized through its
 * private fields. Id and ID both read the same field.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// Json/WCF - identifiable object data model
    /// </summary>
    [Serializable]
    [DataContract(Name = "OidEnum", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class OidEnum : IGetIdentifier<string>
    {
        /// <summary>
        /// The serializer reads and writes this field directly, so deserializing skips the Id
        /// setter. It starts as null, unlike name, which starts empty.
        /// </summary>
        [DataMember(Name = "Id", Order = 1)]
        private string id;

        [NetworkObjectDisplay(Caption = "Id")]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        [DataMember(Name = "Name", Order = 1)] 
        private string name = string.Empty;

        [NetworkObjectDisplay(Caption = "Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Read-only alias of Id, so setting Id also changes what this returns.
        /// </summary>
        public string ID
        {
            get { return id; }
        }
    }
    
}
