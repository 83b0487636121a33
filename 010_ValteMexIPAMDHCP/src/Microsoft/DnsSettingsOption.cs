/*
 * Models a DHCP option's DNS dynamic update settings as separate booleans and packs them to and
 * from a single numeric bit mask through Value.
 */
using System;
using log4net;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    public class DnsSettingsOption : OptionBase
    {
        private enum Flags : ulong
        {
            NoFlags = 0x0,
            EnableDynamicUpdates = 0x1,
            DynamicallyUpdateWhenNotRequestUpdates = 0x2,
            DiscardOnLeaseDeleting = 0x4,
            DynamicallyUpdateAlways = 0x10,
            NameProtection = 0x20,
        }

        public ulong Value
        {
            get
            {
                // The mask is built in a uint and only widened on return, so bits above 32 never
                // appear.
                uint flags = (uint)Flags.NoFlags;
                // While dynamic updates are off, every other flag is left out even if set, so the
                // getter returns 0. For example, Enable, Always and NameProtection set give
                // 0x1|0x10|0x20 = 0x31.
                if (EnableDynamicUpdates)
                {
                    flags |= (uint)Flags.EnableDynamicUpdates;
                    if (DynamicallyUpdateAlways)
                        flags |= (uint)Flags.DynamicallyUpdateAlways;

                    if (DiscardOnLeaseDeleting)
                        flags |= (uint)Flags.DiscardOnLeaseDeleting;

                    if (DynamicallyUpdateWhenNotRequestUpdates)
                        flags |= (uint)Flags.DynamicallyUpdateWhenNotRequestUpdates;

                    if (NameProtection)
                        flags |= (uint)Flags.NameProtection;
                }
                return flags;
            }
            set
            {
                // Any nonzero value turns dynamic updates on, even one without bit 0x1. Setting
                // 0x10 makes EnableDynamicUpdates and DynamicallyUpdateAlways true, and reading
                // Value back then gives 0x11.
                EnableDynamicUpdates = (value != 0);
                // Each remaining flag is read straight from its own bit, independent of the enable
                // test, so setting 0 clears every flag.
                DynamicallyUpdateAlways = ((value & (ulong)Flags.DynamicallyUpdateAlways) == (ulong)Flags.DynamicallyUpdateAlways);
                DiscardOnLeaseDeleting = ((value & (ulong)Flags.DiscardOnLeaseDeleting) == (ulong)Flags.DiscardOnLeaseDeleting);
                DynamicallyUpdateWhenNotRequestUpdates = ((value & (ulong)Flags.DynamicallyUpdateWhenNotRequestUpdates) == (ulong)Flags.DynamicallyUpdateWhenNotRequestUpdates);
                NameProtection = ((value & (ulong)Flags.NameProtection) == (ulong)Flags.NameProtection);
            }
        }

        private bool enableDynamicUpdates;

        public bool EnableDynamicUpdates
        {
            get { return enableDynamicUpdates; }
            set { enableDynamicUpdates = value; }
        }

        /// <summary>
        /// Derived only from DynamicallyUpdateAlways and has no setter. It still reads true while
        /// dynamic updates are disabled.
        /// </summary>
        public bool DynamicallyUpdateOnClientRequest
        {
            get
            {
                return !DynamicallyUpdateAlways;
            }
        }

        private bool dynamicallyUpdateAlways = false;

        public bool DynamicallyUpdateAlways
        {
            get { return dynamicallyUpdateAlways; }
            set { dynamicallyUpdateAlways = value; }
        }

        private bool discardOnLeaseDeleting = false;

        public bool DiscardOnLeaseDeleting
        {
            get { return discardOnLeaseDeleting; }
            set { discardOnLeaseDeleting = value; }
        }

        private bool dynamicallyUpdateWhenNotRequestUpdates = false;

        public bool DynamicallyUpdateWhenNotRequestUpdates
        {
            get { return dynamicallyUpdateWhenNotRequestUpdates; }
            set { dynamicallyUpdateWhenNotRequestUpdates = value; }
        }

        private bool nameProtection = false;

        public bool NameProtection
        {
            get { return nameProtection; }
            set { nameProtection = value; }
        }
    }
}
