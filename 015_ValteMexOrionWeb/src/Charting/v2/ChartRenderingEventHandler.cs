/*
 * Hook class for chart resource init and load events; both hooks do nothing unless overridden, and
 * the Null subclass keeps that.
 */
using System.Web;

namespace ValteMex.Orion.Web.Charting.v2
{
    public abstract class ChartRenderingEventHandler
    {
        public virtual void OnInit(StandardChartResource chartResource)
        {
        }

        public virtual void OnLoad(StandardChartResource chartResource)
        {
        }
    }

    public class NullChartRenderingEventHandler : ChartRenderingEventHandler
    {
    }
}
