/*
 * Bit flags, one per flow field, so a set of fields fits in one int and can be combined or tested
 * with bitwise operators.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Used to select single fields in NetflowPacket.
    /// </summary>
    [FlagsAttribute]
    public enum ValidFields
    {
        /// <summary>
        /// Each member is a distinct power of two, so SourceIPAddress | DestinationPort gives 2 +
        /// 128 = 130, and (value &amp; TOS) != 0 tests the 512 bit.
        /// </summary>
        ReportingIPAddress     =       1 << 0,  //1
        SourceIPAddress        =       1 << 1,  //2
        DestinationIPAddress   =       1 << 2,  //4
        NextHopIPAddress       =       1 << 3,  //8
        InputIfIndex           =       1 << 4,  //16
        OutputIfIndex          =       1 << 5,  //32
        SourcePort             =       1 << 6,  //64
        DestinationPort        =       1 << 7,  //128
        IPProtocolType         =       1 << 8,  //256
        TOS                    =       1 << 9,  //512
        TCPFlags               =       1 << 10, //1024
        SourceAS               =       1 << 11, //2048
        DestinAS               =       1 << 12, //4096
        SourceAddrMask         =       1 << 13, //8192
        /// <summary>
        /// Bit 14 is the highest one used, so all fields together give 32767.
        /// </summary>
        DestinAddrMask         =       1 << 14  //16384
        }
}
