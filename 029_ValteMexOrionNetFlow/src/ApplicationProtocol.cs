namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Flags for specifing which protocol(s)
    /// to allow. Bitwise valid.
    /// </summary>
    [System.Flags]
    public enum ApplicationProtocol
    {
        [System.ComponentModel.Description("None")]
        None = 0x000,

        [System.ComponentModel.Description("TCP")]
        TCP = 0x001,

        [System.ComponentModel.Description("UDP")]
        UDP = 0x002,

        /// <summary>
        /// Both is TCP | UDP, so a flag test for either protocol also succeeds on Both.
        /// </summary>
        [System.ComponentModel.Description("TCP,UDP")]
        Both = 0x00003
    }
}
