/*
 * Detail filter editors load their UI for one specific node and interface, so both parameterless
 * load entry points are sealed to throw. LoadUiContent(nodeId, interfaceId) runs the subclass load
 * first and then the filter tracker. The node and interface it loaded for are kept in ViewState,
 * so later requests can tell whether a reload is needed.
 */
using System;

namespace ValteMex.Netflow.Web.UI.TrafficViewBuilder
{
    public abstract class TvbFilterDetailBaseWithTrackerBase : TvbFilterEditorWithTrackerBase
    {
        /// <summary>
        /// -1 means nothing has been loaded yet, or ViewState held no value.
        /// </summary>
        private int loadedForNodeID = -1;
        private int loadedForInterfaceID = -1;

        public abstract bool RequireInterfaceId { get; }

        protected abstract void InternalLoadUiContent(int nodeId, int InterfaceId);

        public sealed override void LoadUiContent()
        {
            throw new InvalidOperationException("This is filter editor is for detail filters, use LoadUiContent(int nodeId, int interfaceId) instead.");
        }

        protected override sealed void InternalLoadUiContent()
        {
            throw new InvalidOperationException("This is filter editor is for detail filters, use InternalLoadUiContent(int nodeId, int interfaceId) instead.");
        }

        public void LoadUiContent(int nodeId, int interfaceId)
        {
            InternalLoadUiContent(nodeId, interfaceId);
            GetFilterTracker().LoadUiContent();

            // The IDs are recorded only after both loads finish, so a load that throws leaves the
            // previous pair in place.
            loadedForNodeID = nodeId;
            loadedForInterfaceID = interfaceId;
        }

        public bool UiContentLoadedForNodeAndInterface(int nodeID, int interfaceID)
        {
            bool loaded = (nodeID == loadedForNodeID && interfaceID == loadedForInterfaceID);
            // The tracker's loading indicator is shown whenever the requested pair differs from
            // the loaded pair.
            GetFilterTracker().SetLoadingVisible(!loaded);
            return loaded;
        }

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);

            object nodeID = ViewState["LoadedForNodeID"];
            loadedForNodeID = nodeID != null ? (int)nodeID : -1;

            nodeID = ViewState["LoadedForInterfaceID"];
            loadedForInterfaceID = nodeID != null ? (int)nodeID : -1;
        }

        protected override object SaveViewState()
        {
            ViewState["LoadedForNodeID"] = loadedForNodeID;
            ViewState["LoadedForInterfaceID"] = loadedForInterfaceID;

            return base.SaveViewState();
        }

    }
}
