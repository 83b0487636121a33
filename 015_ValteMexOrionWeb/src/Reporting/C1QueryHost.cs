/*
 * Hosts three ActiveX query controls on a Windows Forms form: one builds SQL clauses, and the
 * other two are frames that load field and filter layouts from XML. Callers load or set a schema,
 * load and render both frames, then call BuildSQL and read the Clause properties. The error events
 * of all three controls share two fields: a flag and the last error description, which BuildSQL
 * turns into an exception.
 */
using System;
using System.Windows.Forms;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.Reporting
{
    public partial class C1QueryHost : Form, IC1QueryProxy
    {
        private const int Windows2008VersionMajor = 6;
        private static Log log = new Log();
        bool errorOccurred;
        string errorDescription;

        public C1QueryHost()
        {
            InitializeComponent();

            c1query.Error += new AxC1Query80.IC1QueryEvents_ErrorEventHandler(c1query_Error);
            c1fields.Error += new AxC1Query80.IC1QueryFrameEvents_ErrorEventHandler(c1fields_Error);
            // The filter frame reuses the fields handler because both frames raise the same event
            // type, so its errors are also logged as c1fields_Error.
            c1filter.Error += new AxC1Query80.IC1QueryFrameEvents_ErrorEventHandler(c1fields_Error);
        }

        void c1fields_Error(object sender, AxC1Query80.IC1QueryFrameEvents_ErrorEvent e)
        {
            log.ErrorFormat("c1fields_Error - Error Number: {1}; Description: {0}", e.description, e.errorNumber);
            e.cancelDisplay = true;

            this.errorDescription = e.description;
            this.errorOccurred = true;
        }

        void c1query_Error(object sender, AxC1Query80.IC1QueryEvents_ErrorEvent e)
        {
            log.ErrorFormat("c1query_Error - Error Number: {1}; Description: {0}", e.description, e.errorNumber);
            e.cancelDisplay = true;

            this.errorDescription = e.description;
            this.errorOccurred = true;
        }

        public static bool IsSupportedByOS()
        {
            var os = Environment.OSVersion;

            // Returns false only when the major version is 6 and the platform is Win32NT. For
            // example, NT 6.1 gives false, NT 10.0 gives true, and any non-NT platform gives true.
            return (os.Version.Major != Windows2008VersionMajor) || (os.Platform != PlatformID.Win32NT);
        }

        public void LoadSchemaFromFile(string fileName) =>
            c1query.LoadSchemaFromFile(fileName);

        public void SetSchema(string xml) =>
            c1query.Schema = xml;

        public void FieldsLoadFromXML(string fileName) =>
            c1fields.LoadFromXML(fileName);

        public void FieldsRender() =>
            c1fields.Render();

        public void FilterLoadFromXML(string fileName) =>
            c1filter.LoadFromXML(fileName);

        public void FilterRender() =>
            c1filter.Render();

        public void BuildSQL()
        {
            c1query.BuildSQL();
            // The flag is read after the call, so it reflects any error an event handler has
            // recorded up to this point.
            if (errorOccurred)
                throw new ApplicationException(errorDescription);
        }

        public string ClauseSelect
        {
            get { return c1query.ClauseSelect; }
        }
        public string ClauseWhere
        {
            get { return c1query.ClauseWhere; }
        }
        public string ClauseFrom
        {
            get { return c1query.ClauseFrom; }
        }
        public string ClauseGroupBy
        {
            get { return c1query.ClauseGroupBy; }
        }
        public string ClauseOrderBy
        {
            get { return c1query.ClauseOrderBy; }
        }

    }
}
