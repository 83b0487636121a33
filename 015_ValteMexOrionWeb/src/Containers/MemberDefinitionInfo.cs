/*
 * Data contract pairing a member definition with a display name; both are required when
 * serialized, and Name is ordered before Definition.
 */
using System.Runtime.Serialization;
using ValteMex.Orion.Web.DAL;


namespace ValteMex.Orion.Web.Containers
{
    [DataContract(Name = "MemberDefinitionInfo", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class MemberDefinitionInfo
    {
        [DataMember(IsRequired = true, Order = 1)]
        public string Name { get; set; }

        [DataMember(IsRequired = true, Order = 2)]
        public string Definition { get; set; }

        public MemberDefinitionInfo()
        { }

        public MemberDefinitionInfo(string definition)
        {
            Definition = definition;
        }

        public MemberDefinitionInfo(string definition, string name)
            : this(definition)
        {
            // A null name becomes empty, while the one-argument constructor leaves Name null.
            Name = name ?? string.Empty;
        }

        public override string ToString()
        {
            // Doubled braces are literal, so ("d", "n") prints "{d,n}".
            return string.Format("{{{0},{1}}}", Definition, Name);
        }
    }
}
