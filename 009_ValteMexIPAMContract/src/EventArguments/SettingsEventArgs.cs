/*
 * Event payload wrapping a Setting. IsValid starts as true and has a public setter, so any handler
 * that receives the event can set it to false.
 */
using System;

namespace ValteMex.IPAM.Contract.EventArguments
{
    using BusinessObjects;

    public class SettingsEventArgs : EventArgs
    {
        public Setting Setting { get; protected set; }
        public Boolean IsValid { get; set; }

        public SettingsEventArgs(Setting setting)
        {
            this.Setting = setting;
            this.IsValid = true;
        }
    }
}
