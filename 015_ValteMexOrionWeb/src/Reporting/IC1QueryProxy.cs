/*
 * Disposable proxy with calls to load a schema from a file or an XML string, load and render
 * fields and filters, and BuildSQL, plus five read-only SQL clause strings.
 */
using System;

namespace ValteMex.Orion.Web.Reporting
{
    public interface IC1QueryProxy : IDisposable
    {
        void LoadSchemaFromFile(string fileName);
        void SetSchema(string xml);
        void FieldsLoadFromXML(string fileName);
        void FieldsRender();
        void FilterLoadFromXML(string fileName);
        void FilterRender();
        void BuildSQL();

        string ClauseSelect { get; }
        string ClauseWhere { get; }
		string ClauseFrom { get; }
		string ClauseGroupBy { get; }
        string ClauseOrderBy { get; }
    }
}
