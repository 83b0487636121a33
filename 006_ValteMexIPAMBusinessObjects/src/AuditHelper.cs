/*
 * Turns one object into a single audit DataRow. ToDataRow builds a throwaway DataTable with one
 * string column per requested property name and one column per custom field, then fills a new row
 * by reflection and from the custom-field pairs. All columns must exist before NewRow is called,
 * so the custom fields are walked twice: first for columns, then for values.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.IPAM.BusinessObjects
{
    internal class AuditHelper
    {
        /// <summary>
        /// Custom columns get a "Custom_" prefix, so field key "Owner" becomes column
        /// "Custom_Owner". A requested property with that exact name would collide, and Columns.Add
        /// would throw.
        /// </summary>
        private static string GetCustomPropertyColumnName(string customProperty)
        {
            return string.Format("Custom_{0}", customProperty);
        }

        public static DataRow ToDataRow(object objinstance, IEnumerable<string> AuditProperties)
        {
            if (objinstance == null) throw new ArgumentNullException("objinstance", "Instance of object must not be null.");
            if (AuditProperties == null) throw new ArgumentNullException("AuditProperties", "Audit Properties must not be null.");

            DataTable dataTable = new DataTable();
            System.Type objType = objinstance.GetType();
            foreach (string sProperty in AuditProperties)
            {
                // A repeated property name makes Columns.Add throw, so AuditProperties must hold
                // distinct names.
                dataTable.Columns.Add(sProperty, typeof(string));
            } // end of static properties

            if (objinstance is ICustomProperties)
            {
                var objcp = objinstance as ICustomProperties;
                foreach (KeyValuePair<string, string> cp in objcp.CustomFields)
                {
                    string strColumnName = GetCustomPropertyColumnName(cp.Key);
                    AuditDataColumn column = new AuditDataColumn(strColumnName, typeof(string));
                    column.CustomFieldName = cp.Key;
                    dataTable.Columns.Add(column);
                }
            }

            // The row is detached: it uses dataTable's schema but is never added to its Rows.
            DataRow dataRow = dataTable.NewRow();

            foreach (string sProperty in AuditProperties)
            {
                var pi = objType.GetProperty(sProperty);
                // A name with no matching public property is skipped, and that cell stays DBNull.
                if (pi != null)
                {
                    var value = pi.GetValue(objinstance, null);
                    // bool value switches need to be handled differently: 0/1 is bad, disabled/enabled is good.
                    if (value is bool)
                        dataRow[sProperty] = (bool)value ? "enabled" : "disabled";
                    else
                        dataRow[sProperty] = value;
                }
            }

            if (objinstance is ICustomProperties)
            {
                var objcp = objinstance as ICustomProperties;
                foreach (KeyValuePair<string, string> cp in objcp.CustomFields)
                {
                    string columnName = GetCustomPropertyColumnName(cp.Key);
                    var v = cp.Value;
                    // A null or empty custom value leaves its cell DBNull.
                    if (!string.IsNullOrEmpty(v)) dataRow[columnName] = v;
                }
            }

            return dataRow;
        }
    }
}
