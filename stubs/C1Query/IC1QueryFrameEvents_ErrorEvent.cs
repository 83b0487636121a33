// Stands in for the Error event arguments of the ComponentOne C1Query 8.0 COM control wrapper (Windows-only).
namespace AxC1Query80
{
    public class IC1QueryFrameEvents_ErrorEvent
    {
        public int errorNumber;
        public string description;
        public bool cancelDisplay;

        public IC1QueryFrameEvents_ErrorEvent(int errorNumber, string description)
        {
            this.errorNumber = errorNumber;
            this.description = description;
        }
    }
}
