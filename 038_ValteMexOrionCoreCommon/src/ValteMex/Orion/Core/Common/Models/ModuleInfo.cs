/*
 * Carries one installed module's product names, version, hotfix and licence text as a serializable
 * data contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// An installed product module as the business layer reports it.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class ModuleInfo
    {
        [DataMember] public string ProductTag { get; set; }
        [DataMember] public string ProductName { get; set; }
        [DataMember] public string ProductShortName { get; set; }
        [DataMember] public string ProductDisplayName { get; set; }
        [DataMember] public string Version { get; set; }
        /// <summary>
        /// This is nullable, so "no hotfix" is distinct from hotfix 0. HotfixVersion holds the text
        /// form separately and is not derived from it.
        /// </summary>
        [DataMember] public int? HotfixVersionNumber { get; set; }
        [DataMember] public string HotfixVersion { get; set; }
        [DataMember] public string NavigationTabName { get; set; }
        [DataMember] public string ProductLicense { get; set; }
        [DataMember] public string LicenseInfo { get; set; }
    }
}
