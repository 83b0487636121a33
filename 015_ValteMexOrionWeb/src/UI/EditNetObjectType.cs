using System.Web;

namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// Specify the element to editted into the web console
    /// </summary>
    public enum EditNetObjectType
    {
        /// <summary>
        /// Susscribe the user can edit a node
        /// </summary>
        Nodes = 0,
		/// <summary>
		/// Susscribe the user can edit a volumes
		/// </summary>
		Volumes = 1,
		/// <summary>
		/// Susscribe the user can edit an interface
		/// </summary>
		Interfaces = 2
	}
}
