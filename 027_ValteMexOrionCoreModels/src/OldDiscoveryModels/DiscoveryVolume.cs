/*
 * Record for one volume found by discovery, with a read-only identity, type, description and
 * status plus a settable selection flag.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Common;
using ValteMex.Common.Snmp;

namespace ValteMex.Orion.Core.Models.OldDiscoveryModels
{
    [Serializable]
    public class DiscoveryVolume
    {
        [DataMember]
        public int VolumeID { get; private set; }

        [DataMember]
        public VolumeType VolumeType { get; private set; }

        /// <summary>
        /// Computed from VolumeType through the helper on each read, so it has no stored value of
        /// its own.
        /// </summary>
        public string VolumeTypeDescription
        {
            get { return VolumeTypeHelper.GetVolumeTypeDescription(this.VolumeType); }
        }
        [DataMember]
        public string VolumeDescription { get; private set; }

        [DataMember]
        public DiscoveryVolumeStatus VolumeStatus { get; private set; }

        [DataMember]
        public bool IsSelected { get; set; }
        private DiscoveryVolume()
        {
        }

        /// <summary>
        /// Leaves IsSelected false; only the copy constructor below carries a selection flag over.
        /// </summary>
        public DiscoveryVolume(int volumeID, VolumeType volumeType, string volumeDescription, DiscoveryVolumeStatus volumeStatus)
        {
            this.VolumeID = volumeID;
            this.VolumeType = volumeType;
            this.VolumeDescription = volumeDescription;
            this.VolumeStatus = volumeStatus;
        }

        /// <summary>
        /// Copies every stored member, so a copy keeps the source's selection; a null source throws
        /// NullReferenceException.
        /// </summary>
        public DiscoveryVolume(DiscoveryVolume volume)
        {
            this.VolumeID = volume.VolumeID;
            this.VolumeType = volume.VolumeType;
            this.VolumeDescription = volume.VolumeDescription;
            this.VolumeStatus = volume.VolumeStatus;
            this.IsSelected = volume.IsSelected;
        }
    }
}
