using System;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.Service;
using ValteMex.IPAM.Client.BusinessLayerProxy;


namespace ValteMex.IPAM.Client
{
	public class IPAMEntityDnsRecord: ProxyEntity<IIpamDnsRecordProxy>
	{

		#region Constructor

		public IPAMEntityDnsRecord(IpamClientProxy _proxy): base(_proxy)
		{
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Creates a new DNS record.
		/// </summary>
		/// <param name="record">The new record.</param>
		/// <returns>The ID of the new record.</returns>
		public int Add(DnsRecord record)
		{
			if (record == null)
				throw new ArgumentNullException("record must not be null");

			int id = BizLayer.Add(record);
			// The ID is copied back only when the server returns a non-negative value; the raw
			// result is still returned.
			if (id >= 0)
			{
				record.DnsRecordId = id;
			}
			return id;
		}

		/// <summary>
		/// Updates an existing DNS record.
		/// </summary>
		/// <param name="record">The new values for the record.</param>
		/// <returns>True on success; false otherwise.</returns>
		public bool Update(DnsRecord record)
		{
			if (record == null)
				throw new ArgumentNullException("record must not be null");
			// Updating requires an ID of one or more, so call Add first for new records.
			if (record.DnsRecordId <= 0)
				throw new ArgumentOutOfRangeException("recordId must not be less than one");

			return BizLayer.Update(record);
		}


		/// <summary>
		/// Gets an existing DNS record.
		/// </summary>
		/// <param name="recordId">The ID of the desired record.</param>
		/// <returns>The requested record.</returns>
		public DnsRecord Get(int recordId)
		{
			if (recordId <= 0)
				throw new ArgumentOutOfRangeException("recordId must not be less than one");

			return BizLayer.GetDnsRecord(recordId);
		}

		/// <summary>
		/// Deletes a DNS record.
		/// </summary>
		/// <param name="recordId">The ID of the record to delete.</param>
		/// <returns>True on success; false otherwise.</returns>
		public bool Delete(int recordId)
		{
			if (recordId <= 0)
				throw new ArgumentOutOfRangeException("recordId must not be less than one");

			return BizLayer.Delete(recordId);
		}
		#endregion
	
	}
}
