using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Common;
using ValteMex.IPAM.Contract.Service;

namespace ValteMex.IPAM.Client
{
    //
    // Summary:
    //     Specifies an interpretation for date stamps in byte arrays.
    public enum DateTimeEncodeFormat : int
    {
        /// <summary>
        /// The values are fixed integers, so changing them would change how stored data is read.
        /// </summary>
        SmallDate = 0,
        EightByte = 1,
        MinSecFormat = 2,
    }
}
