namespace ValteMex.Netflow.Web
{
	/// <summary>
	/// Holds an IP address and the host name it was resolved to
	/// </summary>
	public class DNSResolvedEventArgs
	{
		public string HostName { get; private set; }

		public string IPAddress { get; private set; }

		/// <summary>
		/// Both values are stored as given; neither is checked.
		/// </summary>
		public DNSResolvedEventArgs(string ipAddress, string hostName)
		{
			IPAddress = ipAddress;
			HostName = hostName;
		}
	}
}
