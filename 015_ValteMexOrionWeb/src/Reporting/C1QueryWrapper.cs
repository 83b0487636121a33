/*
 * Wraps a C1 query ActiveX control and its field and filter frames behind IC1QueryProxy, passing
 * each call through to the matching COM object. Errors the control reports arrive through
 * C1Query_Error, which records them, and BuildSQL turns a recorded error into an exception.
 * Dispose releases the three COM objects.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using ValteMex.Logging;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// C1 query wrapper that interacts with the C1 query ActiveX control
    /// </summary>
    public class C1QueryWrapper : IC1QueryProxy, IDisposable
    {
        private bool errorOccurred;
        private string errorDescription;
        /// <summary>
        /// One logger is shared by all instances.
        /// </summary>
        private static Log log = new Log();

        private C1Query80.C1Query c1query;
        private C1Query80.C1QueryFrame c1fields;
        private C1Query80.C1QueryFrame c1filter;

        /// <summary>
        /// Called when the C1 Query object has an error
        /// </summary>
        /// <param name="ErrorNumber">Error number that occurred</param>
        /// <param name="Description">The error description</param>
        /// <param name="CancelDisplay">If the error message (modal dialog) should be shown</param>
        private void C1Query_Error(int ErrorNumber, ref string Description, out bool CancelDisplay)
        {
            log.ErrorFormat("C1Query_Error - Description: {0}", Description);
            // Setting CancelDisplay stops the control from showing its own modal error dialog on
            // the server.
            CancelDisplay = true;
            errorDescription = Description;
            errorOccurred = true;
        }

        #region IDisposable Members

        /// <summary>
        /// Each COM reference is released and then set to null, so a second Dispose skips objects
        /// that are already released.
        /// </summary>
        public void Dispose()
        {
            if (this.c1query != null)
            {
                Marshal.ReleaseComObject(this.c1query);
                this.c1query = null;
            }

            if (this.c1fields != null)
            {
                Marshal.ReleaseComObject(this.c1fields);
                this.c1fields = null;
            }

            if (this.c1filter != null)
            {
                Marshal.ReleaseComObject(this.c1filter);
                this.c1filter = null;
            }
        }
        #endregion

        public void LoadSchemaFromFile(string fileName)
        {
            c1query.LoadSchemaFromFile(fileName);
        }

        public void SetSchema(string xml)
        {
            c1query.Schema = xml;
        }

        public void FieldsLoadFromXML(string fileName)
        {
            c1fields.LoadFromXML(fileName);
        }

        public void FieldsRender()
        {
            c1fields.Render();
        }

        public void FilterLoadFromXML(string fileName)
        {
            c1filter.LoadFromXML(fileName);
        }

        public void FilterRender()
        {
            c1filter.Render();
        }

        public void BuildSQL()
        {
            this.c1query.BuildSQL();

            // The error handler may have set the flag while BuildSQL ran; the flag is not cleared,
            // so once set, each later call throws too.
            if (this.errorOccurred)
            {
                throw new ApplicationException(errorDescription);
            }
        }

        /// <summary>
        /// The clause properties read straight from the control on each access.
        /// </summary>
        public string ClauseSelect { get { return this.c1query.ClauseSelect; } }
        public string ClauseWhere { get { return this.c1query.ClauseWhere; } }
        public string ClauseFrom { get { return this.c1query.ClauseFrom; } }
        public string ClauseGroupBy { get { return this.c1query.ClauseGroupBy; } }
        public string ClauseOrderBy { get { return this.c1query.ClauseOrderBy; } }
    }
}
