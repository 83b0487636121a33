/*
 * Matches poller types that start with "V." and later contain ".Wmi", ignoring case.
 */
using System;

namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    public class PolledWmiVolume : PolledEntityBase
    {
        protected override String PollerTypeIdentifier
        {
            get { return @"^V\..*\.Wmi"; }
        }
    }
}
