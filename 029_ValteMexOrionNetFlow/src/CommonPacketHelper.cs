namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Reads unsigned integers in network byte order (big-endian) from a packet.
    /// </summary>
    internal static class CommonPacketHelper
    {
        public static ushort DecodeUInt16(ArrayFragment<byte> buffer, int offset)
        {
            return (ushort)((buffer[offset] << 8) | buffer[offset + 1]);
        }

        public static uint DecodeUInt32(ArrayFragment<byte> buffer, int offset)
        {
            return ((uint)buffer[offset] << 24) | ((uint)buffer[offset + 1] << 16) | ((uint)buffer[offset + 2] << 8) | buffer[offset + 3];
        }
    }
}
