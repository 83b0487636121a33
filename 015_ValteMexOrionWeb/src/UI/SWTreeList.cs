/*
 * Renders a checkbox tree from an ITreeNode as nested ul/li elements inside a div, with expand
 * icons on nodes that have children and a shared script that shows and hides branches and sets
 * child checkboxes. Element ids start with the control's UniqueID with '$' turned into '-', so
 * several trees on one page stay apart. RenderContents writes the tree and then registers the
 * script, whose image URLs come from embedded web resources.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ValteMex.Orion.Web.UI
{
    [ToolboxData("<{0}:TreeList runat=server></{0}:TreeList")]
    public class SWTreeList : WebControl
    {
        /// <summary>
        /// The root node itself gets no item; only its children and their descendants are rendered,
        /// and a null root renders nothing.
        /// </summary>
        public ITreeNode TreeNode { get; set; }

        public string GetJavaScript()
        {
            // On change, the handler goes from the checkbox to its li and sets the checkboxes of
            // the li's direct child items to the same state, only one level down.
            // ExpandOrCollapsItem swaps the icon by its status attribute and slides the ul whose
            // id is passed as the second argument.
            string code = @"function TreeListToogleCheckBox(sourceElement)
                                     {
                                           var jqElement = $(sourceElement);
                                           var checked = jqElement.prop('checked');
                                           var parentId = jqElement.attr('parentId');
                                           if (!checked) {
                                               jqElement.parent().parent().children('ul').children('li').children('div').children(':checkbox').prop('checked', false); // uncheck all children
                                           }
                                           else {
                                              jqElement.parent().parent().children('ul').children('li').children('div').children(':checkbox').prop('checked', true); // check all children
                                           }
                                     }
                                     
                                     function ExpandOrCollapsItem(sourceElement, rootCount)
                                     {
                                           if ($(sourceElement).attr('status') == 'collapsed') 
                                           { 
                                                sourceElement.src='{0}'; 
                                                $(sourceElement).attr('status', 'expanded');
                                           } 
                                           else 
                                           {
                                                sourceElement.src='{1}'; 
                                                $(sourceElement).attr('status', 'collapsed');
                                           }
                                                 
                                           $('ul#' + rootCount).slideToggle(150);
                                     }";
            // Plain Replace is used rather than string.Format, because the script's own braces
            // would break format parsing.
            code = code.Replace( "{0}", this.ExpandedImgUrl ).Replace( "{1}", this.CollapseImgUrl ).Replace( "{2}", GetSaveUniqueID() );
            return code;
        }

        private string CollapseImgUrl
        {
            get
            {
                // JavaScript-encoded because the URL is put into a single-quoted string inside the
                // script.
                return HttpUtility.JavaScriptStringEncode(Page.ClientScript.GetWebResourceUrl(GetType(), "ValteMex.Orion.Web.UI.ACollapsed.png"));
            }
        }

        private string ExpandedImgUrl
        {
            get
            {
                return HttpUtility.JavaScriptStringEncode(Page.ClientScript.GetWebResourceUrl(GetType(), "ValteMex.Orion.Web.UI.AExpanded.png"));
            }
        }

        private string GetSaveUniqueID()
        {
            string uniqueIDSafe = string.Empty;
            // For example "ctl00$Main$Tree" becomes "ctl00-Main-Tree"; with no UniqueID the prefix
            // is empty.
            if(!string.IsNullOrEmpty(UniqueID))
            {
                uniqueIDSafe = UniqueID.Replace("$", "-");    
            }
            return uniqueIDSafe;
        }

        /// <summary>
        /// Writes one ul for treeNode's children and recurses into each child that has children of
        /// its own, one level deeper. The ul id is prefix + node ID + depth, so prefix
        /// "ctl00-Tree", node 7 and depth 1 give "ctl00-Tree71".
        /// </summary>
        private void RenderTree(ITreeNode treeNode, HtmlTextWriter writer, int rootCount = 0)
        {
            if (treeNode != null)
            {
                writer.WriteBeginTag("ul");
                writer.WriteAttribute("id", GetSaveUniqueID() + treeNode.ID + rootCount);
                // The top-level list and lists of group nodes start visible; lists of other nodes
                // below the top start hidden.
                if (!treeNode.IsGroup && rootCount > 0)
                {
                    writer.WriteAttribute("style", "display: none");
                }
                writer.Write('>');
                for (int i = 0; i < treeNode.Children.Count; i++)
                {
                    ITreeNode node = treeNode.Children[i];
                    writer.WriteBeginTag("li");
                    writer.Write('>');
                    
                    writer.WriteBeginTag("div");
                       // The indent grows by 25 px per level, so depth 2 gives 50 px.
                       writer.WriteAttribute("style", "padding-left: " + 25 * rootCount + "px");
                       writer.WriteAttribute("onmouseover", "this.style.backgroundColor='#EEEEEE'");
                       writer.WriteAttribute("onmouseout", "this.style.backgroundColor='white'");
                    writer.Write('>');
                    if (node.Children.Count > 0)
                    {
                        writer.WriteBeginTag("img");
                        writer.WriteAttribute("style", "cursor: pointer");
                        if (!node.IsGroup)
                        {
                            // Non-group nodes start with the expanded icon and group nodes with
                            // the collapsed one, and the status attribute records which one is
                            // shown for the toggle script.
                            writer.WriteAttribute("src", Page.ClientScript.GetWebResourceUrl(GetType(), "ValteMex.Orion.Web.UI.AExpanded.png"), true);
                            writer.WriteAttribute("status", "expanded");
                        }
                        else
                        {
                            writer.WriteAttribute("src", Page.ClientScript.GetWebResourceUrl(GetType(), "ValteMex.Orion.Web.UI.ACollapsed.png"), true);
                            writer.WriteAttribute("status", "collapsed");
                        }
                        // Passes prefix + node ID + child depth, which is the same id that the nested
                        // call at line 134 writes into its ul.
                        writer.WriteAttribute("onclick", "ExpandOrCollapsItem(this, '" + GetSaveUniqueID() + node.ID + (rootCount + 1) + "')");
                        // WriteBeginTag leaves the tag open, so " /" and '>' close it as a
                        // self-closing tag.
                        writer.Write(" /");
                        writer.Write('>');
                        
                        writer.WriteBeginTag("input");
                            writer.WriteAttribute("type", "checkbox");
                            // Name and id are prefix + node ID, while parentId uses the parent's
                            // ID with the same prefix and mappingId the raw node ID.
                            writer.WriteAttribute("name", GetSaveUniqueID() + node.ID);
                            writer.WriteAttribute("id", GetSaveUniqueID() + node.ID);
                            writer.WriteAttribute("mappingId", node.ID);
                            writer.WriteAttribute("objectType", node.ObjectType);
                            writer.WriteAttribute("parentId", GetSaveUniqueID() + treeNode.ID);
                            writer.WriteAttribute("onchange", "TreeListToogleCheckBox(this)");
                            // A click also fires the change handler, so child checkboxes update on
                            // click.
                            writer.WriteAttribute("onclick", "$(this).trigger('change')");
                            if (node.Selected)
                                writer.WriteAttribute("checked", string.Empty);
                        writer.Write(" /");
                        writer.Write('>');
                        writer.Write(HttpUtility.HtmlEncode(node.Caption));
                    
                    // The div is closed before recursing, so the nested ul sits in the li after
                    // the div; the toggle script relies on this li > ul > li > div > checkbox
                    // layout.
                    writer.WriteEndTag("div"); 

                    RenderTree(node, writer, rootCount + 1);
                    }
                    else
                    {
                        writer.WriteBeginTag("input");
                        writer.WriteAttribute("type", "checkbox");
                        writer.WriteAttribute("name", GetSaveUniqueID() + node.ID);
                        writer.WriteAttribute("id", GetSaveUniqueID() + node.ID);
                        writer.WriteAttribute("mappingId", node.ID);
                        writer.WriteAttribute("objectType", node.ObjectType);
                        writer.WriteAttribute("parentId", GetSaveUniqueID() + treeNode.ID);
                        writer.WriteAttribute("onchange", "TreeListToogleCheckBox(this)");
                        writer.WriteAttribute("onclick", "$(this).trigger('change')");
                        if (node.Selected)
                            writer.WriteAttribute("checked", string.Empty);
                        writer.Write(" /");
                        writer.Write('>');
                        writer.Write(HttpUtility.HtmlEncode(node.Caption));

                        // Leaf items get no icon and no nested list, only the checkbox and
                        // caption.
                        writer.WriteEndTag("div");
                    }

                    writer.WriteEndTag("li");
                }
                writer.WriteEndTag("ul"); 
            }
        }
        
        /// <summary>
        /// Makes the control's outer element a div that wraps the tree.
        /// </summary>
        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            // Called with the default depth 0, so the top-level list is never hidden.
            RenderTree(TreeNode, writer);

            // Registered under one fixed key, so several tree lists on a page share a single copy
            // of the script. Each control's id prefix is passed in its onclick argument.
            Page.ClientScript.RegisterStartupScript(GetType(), "SWTreeList", this.GetJavaScript(), true);
        }
    }
}
