using System.Collections.Generic;

namespace ValteMex.Orion.Web.UI
{
	/// <summary>
	/// Represents a simple tree node object
	/// </summary>
	public interface ITreeNode
	{
		/// <summary>
		/// The object's id
		/// </summary>
		string ID { get; set; }
		/// <summary>
		/// The tree node's caption
		/// </summary>
		string Caption { get; set; }
		/// <summary>
		/// Whether this node is currently selected
		/// </summary>
		bool Selected { get; set; }
		/// <summary>
		/// The node's object type (eg. "Application", "Node")
		/// </summary>
		string ObjectType { get; set; }
		/// <summary>
		/// Node's child elements
		/// </summary>
		List<ITreeNode> Children { get; set; }
		/// <summary>
		/// When this node contains child elements, this member indicates if they are group elements (true) or leaf nodes (false)
		/// </summary>
		bool IsGroup { set; get; }
	}
}
