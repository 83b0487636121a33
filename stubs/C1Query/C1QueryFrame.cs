// Stands in for the ComponentOne C1Query 8.0 COM control's field/filter frame (Windows-only ActiveX, not
// available here). It keeps the XML it loads; rendering is the control's work and is refused.
using System;

namespace C1Query80
{
    public class C1QueryFrame
    {
        public string Xml { get; private set; }

        public void LoadFromXML(string fileName)
        {
            Xml = System.IO.File.ReadAllText(fileName);
        }

        public void Render()
        {
            throw new PlatformNotSupportedException(C1Query.NotAvailable);
        }
    }
}
