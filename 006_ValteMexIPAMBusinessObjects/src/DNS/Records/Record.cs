/*
 * Abstract base for parsed DNS resource record data. The KnownType list lets data-contract
 * serialization carry any of the listed subclasses where a Record is declared.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	[DataContract(Name = "Record", Namespace = "http://www.valtemex.com/ipam")]
	[KnownType(typeof(RecordA))]
	[KnownType(typeof(RecordAAAA))]
	[KnownType(typeof(RecordCNAME))]
	[KnownType(typeof(RecordMX))]
	[KnownType(typeof(RecordNS))]
	[KnownType(typeof(RecordPTR))]
	[KnownType(typeof(RecordSOA))]
	[KnownType(typeof(RecordSRV))]
	[KnownType(typeof(RecordTXT))]
	[KnownType(typeof(RecordUnknown))]
	public abstract class Record
	{
        protected Record()
		{
		}
	}
}
