using System.Collections.Generic;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// A node property plugin as a module's config declares it (nodePropertyPlugins/nodePropertyPlugin),
    /// with the state its control keeps for the session.
    /// </summary>
    public class NodePropertyPluginWrapper
    {
        public string Name { get; set; }
        public string UserControlPath { get; set; }
        public string Title { get; set; }
        public string Hint { get; set; }
        public int Order { get; set; }
        public bool Visible { get; set; }
        public List<NodePropertyPluginExecutionMode> Modes { get; set; }
        public Dictionary<string, object> State { get; set; }
    }
}
