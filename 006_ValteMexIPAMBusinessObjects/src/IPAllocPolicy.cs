namespace ValteMex.IPAM.BusinessObjects
{
    using System.Runtime.Serialization;

	/// <summary>
	/// Allocation policy states a node might have
	/// </summary>
	[DataContract(Name = "IPAllocPolicy", Namespace = "http://www.valtemex.example/ipam")]
	public enum IPAllocPolicy
	{
		///<summary>Not Defined</summary>
		[EnumMember]
		Unknown = 0,

		///<summary>Static</summary>
		[EnumMember]
		Static = 1,

		///<summary>Dynamic DHCP</summary>
		[EnumMember]
        Dynamic = 4
	}
}
