/*
 * Carries one module's licence state: whether it is an evaluation or an RC, whether it has
 * expired, and how many days remain.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// The licence state of one module.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class ModuleLicenseInfo
    {
        [DataMember] public string ModuleName { get; set; }
        [DataMember] public bool IsEval { get; set; }
        [DataMember] public bool IsRC { get; set; }
        [DataMember] public bool IsExpired { get; set; }
        /// <summary>
        /// This is a plain int, so nothing here stops it from being negative or from disagreeing
        /// with IsExpired.
        /// </summary>
        [DataMember] public int DaysRemaining { get; set; }
    }
}
