/*
 * Defines node import states as single-bit flags, each a distinct power of two, so values combine
 * with bitwise OR; Nothing is zero.
 */
using System;

namespace ValteMex.Orion.Core.Models.OldDiscoveryModels
{
    #region Database diff enums and structures

    [Flags]
    public enum DiscoveryNodeStatus
    {
        Nothing = 0x00,
        Imported = 0x01,
        Changed = 0x02,
        Ignored = 0x04,
        NotIgnored = 0x08,
        NotImported = 0x10,
        Scheduled = 0x20,
        Manual = 0x40,
        NoResults = 0x80,
        AlreadyImported = 0x100,
        Unmanaged = 0x200
    }

    #endregion
}
