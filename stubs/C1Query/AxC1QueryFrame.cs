// Stands in for the Windows Forms wrapper (AxHost) of the ComponentOne C1Query 8.0 field/filter frame
// (Windows-only COM, not available here). It keeps the XML it loads; rendering raises the Error event.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxC1Query80
{
    public class AxC1QueryFrame : Control, ISupportInitialize
    {
        private readonly C1Query80.C1QueryFrame _frame = new C1Query80.C1QueryFrame();

        public event IC1QueryFrameEvents_ErrorEventHandler Error;

        public AxHost.State OcxState { get; set; }

        public void LoadFromXML(string fileName)
        {
            _frame.LoadFromXML(fileName);
        }

        public void Render()
        {
            var e = new IC1QueryFrameEvents_ErrorEvent(0, C1Query80.C1Query.NotAvailable);
            if (Error != null)
                Error(this, e);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
