/*
 * TreeView whose created nodes are SWTreeNode instances, each given this view and false.
 */
using System.Web.UI.WebControls;

namespace ValteMex.Orion.Web.UI
{
    public class SWTreeView : TreeView
    {
        protected override TreeNode CreateNode()
        {
            return new SWTreeNode(this, false);
        }
    }    
}
