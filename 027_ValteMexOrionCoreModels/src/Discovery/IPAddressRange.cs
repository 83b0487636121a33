/*
 * Holds the first and last address of a range as unchecked strings.
 */
using System;

namespace ValteMex.Orion.Core.Models.Discovery
{
    [Serializable]
    public class IPAddressRange
    {
        public string RangeBegin { get; set; }
        public string RangeEnd { get; set; }
    }
}
