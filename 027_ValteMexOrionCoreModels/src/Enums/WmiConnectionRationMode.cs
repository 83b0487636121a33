/*
 * Defines the WMI connection modes None, PerProcess and PerSystem as 0, 1 and 2, serialized by
 * member name.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Enums
{
	[DataContract(Namespace = CoreModelsSettings.OrionServiceNamespace, Name = "WmiConnectionRationMode")]
	public enum WmiConnectionRationMode
	{
		[EnumMember]
		None = 0,

		[EnumMember]
		PerProcess = 1,

		[EnumMember]
		PerSystem = 2
	}
}
