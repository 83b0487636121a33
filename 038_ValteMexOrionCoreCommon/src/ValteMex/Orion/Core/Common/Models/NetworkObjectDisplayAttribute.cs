using System;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// The caption under which a property of a network object is shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NetworkObjectDisplayAttribute : Attribute
    {
        public string Caption { get; set; }
    }
}
