namespace ValteMex.Orion.Web.DisplayTypes
{
	/// <summary>
	/// Orion network object status as return from SWIS
	/// </summary>
	[System.Serializable()]
	public enum OBJECT_STATUS
	{
		/// <summary>
		/// Explicit numbers, since status comes back from queries as integers; Unknown (0) is the
		/// default value of the type.
		/// </summary>
		Unknown = 0,
		Up = 1,
		Down = 2,
		Warning = 3,
		Shutdown = 4,
		Testing = 5,
		Dormant = 6,
		NotPresent = 7,
		LowerLayerDown = 8,
		Unmanaged = 9,
		Unplugged = 10,
		External = 11,
		Unreachable = 12
	}
}
