using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// This is a plugin interface for NPM that allows the header to carry additional
    /// NPM-specific data about a node.
    /// </summary>
    public interface INodePropertyPlugin
    {
        /// <summary>
        /// Initialize a NPM plugin.
        /// </summary>
        /// <param name="nodes">List of currently being edited nodes. This can be e.g. a single-element list with edit properties function or wizard with single node selected</param>
        /// <param name="mode">Type of usage of NPM plugin like EditProperties or WizChangedProperties</param>
        /// <param name="pluginState">This object is used by plugin class instance to set any data to object. For example data input by user. This data is passed when plugin instance performs Update method to update database.</param>
        void Initialize(IList<Node> nodes, NodePropertyPluginExecutionMode mode, Dictionary<string, object> pluginState);

        /// <summary>
        /// This method is called when user is leaving the page and it is useful for perform server side validations. In the UI User Control there are only client side JavaScript validations. 
        /// For this validation UI User Control should has server side event OnClientSideValidationComplete and in that event a response should be set from UI User Control
        /// </summary>
        /// <returns></returns>
        bool Validate();

        /// <summary>
        /// This methos is called after user saved data in the UI. The plugin object should use pluginState variable with data input by user in UI.
        /// </summary>
        /// <returns></returns>
        bool Update();
    }

    /// <summary>
    /// Tells a plugin where it runs, so it can adjust for one node or for several.
    /// </summary>
    public enum NodePropertyPluginExecutionMode
    {
        /// <summary>
        /// Undefined type
        /// </summary>
        Undefined,

        /// <summary>
        /// Inside of NPM wizard for adding new nodes
        /// </summary>
        WizDefineNode,

        /// <summary>
        /// Inside of NPM wizard for changing properties of node
        /// </summary>
        WizChangeProperties,

        /// <summary>
        /// Inside of 'Edit Properties' function
        /// </summary>
        EditProperies
    }
}
