/*
 * Extends TreeNode with a case-insensitive HTML attribute collection that is written onto the
 * node's markup and kept across postbacks. The attributes live in a private StateBag created on
 * first use with tracking on. Its saved state is appended as a third slot after the base view
 * state array and restored from that slot on load.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace ValteMex.Orion.Web.UI
{
    public class SWTreeNode : TreeNode
    {
		private System.Web.UI.AttributeCollection _attributes;
		StateBag _attrState;

		public SWTreeNode()
			: base()
		{
		}
        
		public SWTreeNode(TreeView owner, bool isRoot)
			: base(owner, isRoot)
		{
		}

		StateBag ViewState
		{
			get 
			{
				if (_attrState == null)
				{
					// Tracking starts immediately, so every attribute that is set is marked dirty
					// and included by SaveViewState.
					_attrState = new StateBag(true);
					((IStateManager)_attrState).TrackViewState();
				}
				return _attrState;
			}
		}
		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Web.UI.AttributeCollection Attributes
		{
			get 
			{
				if( _attributes == null )
					_attributes = new System.Web.UI.AttributeCollection(ViewState);
				return _attributes; 
			}
		}

		protected override object SaveViewState()
		{
			object superState = base.SaveViewState();
			// When the base has nothing to save, the attributes are not saved either.
			if (superState != null)
            {
                var stateWithAttributes = new object[3];
                object[] superStateArray = (object[])superState;
                stateWithAttributes[0] = superStateArray[0];
                stateWithAttributes[1] = superStateArray[1];
                stateWithAttributes[2] = ((IStateManager)this.ViewState).SaveViewState();
                return stateWithAttributes;
            }
            return null;
		}

		protected override void LoadViewState(object state)
		{
			base.LoadViewState(state);

            var myState = (object[])state;
            // Slot 2 is read only when the state array exists and its first slot is non-null.
            if (myState != null && myState[0] != null)
            {
                ((IStateManager)this.ViewState).LoadViewState(myState[2]);
            }
		}

		protected override void RenderPreText(HtmlTextWriter writer)
		{
			// Attributes are queued on the writer before the base pre-text, so they attach to the
			// next tag the writer opens.
			if( Attributes.Keys.Count > 0)
			{
				foreach(string key in Attributes.Keys)
				{
					string strVal = Convert.ToString(Attributes[key]);
					writer.AddAttribute(key, strVal);
				}
		    }
			
			base.RenderPreText(writer);
		}

		protected override void RenderPostText(HtmlTextWriter writer)
		{
			base.RenderPostText (writer);
		}
	}
}
