using System;

namespace ValteMex.Orion.Web.Discovery
{
    /// <summary>
    /// Names the columns of a discovery grid whose values are kept in control state across
    /// postbacks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ControlStateColumnsAttribute : Attribute
    {
        public ControlStateColumnsAttribute(params string[] columns)
        {
            Columns = columns;
        }

        public string[] Columns { get; private set; }
    }
}
