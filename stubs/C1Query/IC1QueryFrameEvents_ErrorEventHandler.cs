// Stands in for the Error event delegate of the ComponentOne C1Query 8.0 COM control wrapper (Windows-only).
namespace AxC1Query80
{
    public delegate void IC1QueryFrameEvents_ErrorEventHandler(object sender, IC1QueryFrameEvents_ErrorEvent e);
}
