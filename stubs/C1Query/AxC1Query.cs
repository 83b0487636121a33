// Stands in for the Windows Forms wrapper (AxHost) of the ComponentOne C1Query 8.0 COM control (Windows-only,
// not available here). It keeps what it is given; building SQL raises the control's Error event, as the
// control does when it fails.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxC1Query80
{
    public class AxC1Query : Control, ISupportInitialize
    {
        private readonly C1Query80.C1Query _query = new C1Query80.C1Query();

        public event IC1QueryEvents_ErrorEventHandler Error;

        public object DataSource { get; set; }
        public AxHost.State OcxState { get; set; }
        public string Schema { get { return _query.Schema; } set { _query.Schema = value; } }
        public string ClauseSelect { get { return _query.ClauseSelect; } }
        public string ClauseWhere { get { return _query.ClauseWhere; } }
        public string ClauseFrom { get { return _query.ClauseFrom; } }
        public string ClauseGroupBy { get { return _query.ClauseGroupBy; } }
        public string ClauseOrderBy { get { return _query.ClauseOrderBy; } }

        public void LoadSchemaFromFile(string fileName)
        {
            _query.LoadSchemaFromFile(fileName);
        }

        public void BuildSQL()
        {
            var e = new IC1QueryEvents_ErrorEvent(0, C1Query80.C1Query.NotAvailable);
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
