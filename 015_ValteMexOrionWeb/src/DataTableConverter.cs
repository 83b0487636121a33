/*
 * Lets JavaScriptSerializer write a DataTable as two arrays: column names under "Columns", and
 * under "Rows" one array per row holding its values in column order. Reading JSON back into a
 * DataTable is not supported and throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.Script.Serialization;

namespace ValteMex.Orion.Web
{
    public class DataTableConverter : JavaScriptConverter
    {
        public override IEnumerable<Type> SupportedTypes
        {
            get { return new Type[] { typeof(DataTable) }; }
        }

        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            // Objects that are not a DataTable, including null, serialize as an empty object.
            var dt = obj as DataTable;
            if (dt != null)
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                ArrayList col = new ArrayList();
                foreach (System.Data.DataColumn dc in dt.Columns) col.Add(dc.ColumnName);
                ArrayList rs = new ArrayList();
                // E.g. columns Id, Name and one row (1, "A") give Columns ["Id","Name"] and Rows
                // [[1,"A"]].
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    ArrayList list = new ArrayList();
                    foreach (System.Data.DataColumn dc in dt.Columns)
                    {
                        list.Add(dr[dc]);
                    }
                    rs.Add(list);
                }
                data["Columns"] = col;
                data["Rows"] = rs;
                return data;
            }
            return new Dictionary<string, object>();
        }
    }
}
