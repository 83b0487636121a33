using System.Web.UI;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// A page that shows one view: the view named by the request's ViewID unless one is set.
    /// </summary>
    public class OrionView : Page
    {
        private ViewInfo _viewInfo;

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
