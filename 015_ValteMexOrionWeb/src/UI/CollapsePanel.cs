/*
 * Renders a server control built from a two-cell table. The left cell holds an image link that
 * toggles the panel, and the right cell holds a title link followed by a collapsible div.
 * TitleTemplate and BlockTemplate are instantiated into the CollapsePanelTitle and CollapseBlock
 * containers, which carry the DataSource object as their data item when one is set. Collapsed
 * decides only the first rendered state, choosing the image and hiding the block. Clicks on the
 * image or the title call CollapsePanel_Click with the ids of the image and the block. Child
 * controls are built lazily through EnsureChildControls and rebuilt during data binding when a
 * DataSource is present.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ValteMex.Orion.Web.UI
{
    [ToolboxData("<{0}:CollapsePanel runat=server></{0}:CollapsePanel>")]
    [DefaultProperty("Title")]
    public class CollapsePanel : WebControl, INamingContainer
    {
        #region Public Properties

        /// <summary>
        /// Stored in view state so the initial collapsed state survives postbacks. It defaults to
        /// false when never set.
        /// </summary>
        public bool Collapsed
        {
            get
            {
                if (ViewState["Collapsed"] != null)
                    return (bool)ViewState["Collapsed"];
                else
                    return false;
            }
            set
            {
                ViewState["Collapsed"] = value;
            }
        }

        /// <summary>
        /// Reading this builds the child controls first, so the title container exists even if
        /// nothing else has touched the control yet.
        /// </summary>
        public CollapsePanelTitle PanelTitle
        {
            get
            {
                EnsureChildControls();
                return _panelTitle;
            }
        }

        public Control CollapseBlock
        {
            get
            {
                EnsureChildControls();
                return _collapseBlock;
            }
        }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Optional data item handed to both template containers. When it is non-null, data binding
        /// rebuilds the children so the templates can bind against it.
        /// </summary>
        private object _dataSource;

        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                _dataSource = value;
            }
        }

        private ITemplate _titleTemplate;

        /// <summary>
        /// Instantiated into the CollapsePanelTitle anchor, so its content becomes the clickable
        /// title.
        /// </summary>
        [
        DefaultValue(null),
        Browsable(false),
        Description("The template for the title area."),
        TemplateContainer(typeof(CollapsePanelTitle)),
        PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public virtual ITemplate TitleTemplate
        {
            get
            {
                return _titleTemplate;
            }
            set
            {
                _titleTemplate = value;
            }
        }

        private CollapsePanelTitle _panelTitle;

        private CollapseBlock _collapseBlock;
        
        private ITemplate _blockTemplate;

        /// <summary>
        /// Instantiated into the CollapseBlock div, which is the part hidden and shown by the
        /// toggle.
        /// </summary>
        [
        DefaultValue(null),
        Browsable(false),
        Description("The template for the collapsible block."),
        TemplateContainer(typeof(CollapseBlock)),
        PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public virtual ITemplate BlockTemplate
        {
            get
            {
                return _blockTemplate;
            }
            set
            {
                _blockTemplate = value;
            }
        }

        #endregion

        #region Script properties
        private string CollapseAreaClientID
        {
            get {
                // Goes through the CollapseBlock property, which ensures the child controls exist
                // before the id is read.
                return CollapseBlock.ClientID;
            }
        }

        private string CollapseButtonClientID
        {
            get
            {
                // Reads the image created by BuildCollapseButton, so it is only valid after that
                // method has run.
                return _collapseButton.ClientID;
            }
        }

        /// <summary>
        /// The collapse image is shown while the block is open, and the expand image while it is
        /// collapsed.
        /// </summary>
        private string CollapseButtonURL
        {
            get { return "/Orion/images/Button.Collapse.gif"; }
        }

        private string ExpandButtonURL
        {
            get { return "/Orion/images/Button.Expand.gif"; }
        }

        private string ClientClickFunction
        {
            // Passes the image id and the block id to the client script. The trailing return false
            // keeps the browser from following the # links.
            get { return string.Format("CollapsePanel_Click('{0}', '{1}'); return false;", CollapseButtonClientID, CollapseAreaClientID); }
        }
        private HtmlImage _collapseButton;

        #endregion

        #region Overrides

        /// <summary>
        /// Any access to Controls first builds the children, so the tree is complete before it is
        /// enumerated or rendered.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        protected override void CreateChildControls()
        {
            // Clearing first lets this method run again during data binding without leaving the
            // earlier table behind.
            Controls.Clear();

            HtmlAnchor collapseButton = BuildCollapseButton();
            HtmlGenericControl rightSide = BuildRightSide();

            HtmlTableCell tdLeft = new HtmlTableCell();
            tdLeft.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
            tdLeft.Style.Add(HtmlTextWriterStyle.Width, "12px");
            tdLeft.Style.Add(HtmlTextWriterStyle.PaddingTop, "2px");
            tdLeft.Controls.Add(collapseButton);

            HtmlTableCell tdRight = new HtmlTableCell();
            tdRight.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
            tdRight.Controls.Add(rightSide);

            HtmlTableRow row = new HtmlTableRow();
            row.Controls.Add(tdLeft);
            row.Controls.Add(tdRight);

            HtmlTable table = new HtmlTable();
            
            if (!String.IsNullOrEmpty(CssClass))
            {
                // CssClass goes on the table because RenderBeginTag and RenderEndTag write
                // nothing, so the panel's own wrapper element never appears.
                table.Attributes["class"] = CssClass ;
            }
            table.CellPadding = 0;
            table.CellSpacing = 0;
            table.Controls.Add(row);

            Controls.Add(table);

            // The click handlers are attached only after the table is in the control tree. The ids
            // they embed then belong to controls already placed under this naming container.
            collapseButton.EnableViewState = false;
            collapseButton.Attributes.Add("onclick", ClientClickFunction);
            this.PanelTitle.EnableViewState = false;
            this.PanelTitle.Attributes.Add("onclick", ClientClickFunction);
            this.PanelTitle.HRef = "#";
        }

        public override void DataBind()
        {
            // With a DataSource the children are rebuilt unconditionally so the containers receive
            // the current data item. Without one, existing children are kept.
            if (DataSource != null)
            {
                CreateChildControls();
                // Marking the children as created stops a later EnsureChildControls from building
                // them a second time.
                ChildControlsCreated = true;
            }
            else
            {
                this.EnsureChildControls();
            }
            base.DataBind();
        }

        #region Control building support methods
        private HtmlAnchor BuildCollapseButton()
        {
            this._collapseButton = new HtmlImage();
            this._collapseButton.Border = 0;
            this._collapseButton.Src = Collapsed ? ExpandButtonURL : CollapseButtonURL;
            this._collapseButton.Alt = string.Empty;

            HtmlAnchor collapseButtonAnchor = new HtmlAnchor();
            collapseButtonAnchor.HRef = "#";
            collapseButtonAnchor.Controls.Add(this._collapseButton);
            return collapseButtonAnchor;
        }

        private HtmlGenericControl BuildRightSide()
        {
            // Create the contents of the region
            if (DataSource != null)
            {
                // The data item is passed into both containers so template binding expressions can
                // read it through Item or DataItem.
                _collapseBlock = new CollapseBlock(DataSource);
                _panelTitle = new CollapsePanelTitle(DataSource);
            }
            else
            {
                _collapseBlock = new CollapseBlock();
                _panelTitle = new CollapsePanelTitle();
            }

            // hide "expanded" region if panel is collapsed by default
            if (Collapsed)
            {
                // Only the initial display is set here. Clicks call the client-side
                // CollapsePanel_Click function, so toggling after load does not go through this
                // method.
                _collapseBlock.Attributes.Add("style", "display: none");
            }

            // Templates are instantiated after the block style is set and before the containers go
            // into the div. A null template leaves its container empty.
            if (BlockTemplate != null)
            {
                BlockTemplate.InstantiateIn(_collapseBlock);
            }

            if (TitleTemplate != null)
            {
                TitleTemplate.InstantiateIn(_panelTitle);
            }

            // Create the actual structure for the control            
            HtmlGenericControl divRightSideHeader = new HtmlGenericControl("div");
            divRightSideHeader.Controls.Add(_panelTitle);
            divRightSideHeader.Controls.Add(_collapseBlock);
            return divRightSideHeader;
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            // Registers the embedded script resource against this control's type so the page
            // includes it.
            this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), "ValteMex.Orion.Web.UI.CollapsePanel.js");
            base.OnLoad (e);
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            // When a DataSource is set, the children are rebuilt after the DataBinding event has
            // been raised, so the containers hold the current item.
            if (DataSource != null)
            {
                CreateChildControls();
            }
        }

        /// <summary>
        /// Because no begin or end tag is written, the table built in CreateChildControls is the
        /// outermost rendered element.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // Intentionally left blank
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            // Intentionally left blank
        }

        #endregion
    }

    [ToolboxItem(false)]
    public class CollapsePanelTitle : HtmlAnchor, INamingContainer
    {
        #region Constructor
        /// <summary>
        /// Used when the panel has no DataSource, which leaves Item null.
        /// </summary>
        internal CollapsePanelTitle()
        {
        }
        internal CollapsePanelTitle(object dataItem)
        {
            _dataItem = dataItem;
        }
        #endregion

        #region Bindable Properties
        private object _dataItem;
        /// <summary>
        /// Holds the panel's DataSource as it was when the children were built, for use by template
        /// binding expressions.
        /// </summary>
        public object Item
        {
            get { return _dataItem; }
        }
        #endregion
    }

    [ToolboxItem(false)]
    public class CollapseBlock : HtmlGenericControl, INamingContainer
    {
        #region Constructor
        internal CollapseBlock()
        {
            // Both constructors render this container as a div.
            TagName = "div";
        }
        internal CollapseBlock(object dataItem)
        {
            TagName = "div";
            _dataItem = dataItem;
        }
        #endregion

        #region Overrides
        protected override void OnInit(EventArgs e)
        {
            // Indents the block content 12px relative to the title. The style is added during
            // init, so each newly created block gets it.
            this.Style.Add(HtmlTextWriterStyle.PaddingLeft, "12px");
            base.OnInit(e);
        }
        #endregion

        #region Bindable Properties
        private object _dataItem;
        public object DataItem
        {
            get { return _dataItem; }
        }
        #endregion
    }
}
