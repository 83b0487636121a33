namespace ValteMex.Orion.NetFlow
{
	/// <summary>
	/// All known netflow protocol numbers
	/// </summary>
    internal enum ProtocolNumbers
	{
		/// <summary>
		/// IP protocol numbers as they appear in the flow's protocol byte.
		/// </summary>
		TCP = 6,
		UDP = 17
	}
}
