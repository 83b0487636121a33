using System.Web.UI;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// A page that shows one view: the view named by the request's ViewID unless one is set.
    /// </summary>
    public class OrionView : Page
    {
        private ViewInfo _viewInfo;
        private NetObject _netObject;

        /// <summary>
        /// The net object shown: the one named by the request's NetObject unless one is set.
        /// </summary>
        public NetObject NetObject
        {
            get
            {
                if (_netObject == null && !string.IsNullOrEmpty(Request["NetObject"]))
                    _netObject = NetObjectFactory.Create(Request["NetObject"]);
                return _netObject;
            }
            set { _netObject = value; }
        }

        /// <summary>
        /// The type of the view shown.
        /// </summary>
        public virtual string ViewType
        {
            get { return ViewInfo == null ? null : ViewInfo.ViewType; }
        }

        public ViewInfo ViewInfo
        {
            get
            {
                int viewId;
                if (_viewInfo == null && int.TryParse(Request["ViewID"], out viewId))
                    _viewInfo = ViewManager.GetViewById(viewId);
                return _viewInfo;
            }
            set { _viewInfo = value; }
        }
    }
}
