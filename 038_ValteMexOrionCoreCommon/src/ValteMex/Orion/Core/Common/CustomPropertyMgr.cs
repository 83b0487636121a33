using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The custom properties of a table (Nodes, Interfaces, Volumes, ...): the columns of its table
    /// "{table}CustomProperties", whose first column is the object's ID.
    /// </summary>
    public static class CustomPropertyMgr
    {
        private class Column
        {
            public string Name;
            public string DataType;
            public int Size;
        }

        private static List<Column> GetColumns(string tableName)
        {
            var columns = new List<Column>();
            using (SqlCommand command = SqlHelper.GetTextCommand(
                "SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table ORDER BY ORDINAL_POSITION"))
            {
                command.Parameters.AddWithValue("@table", tableName + "CustomProperties");
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                        columns.Add(new Column { Name = reader.GetString(0), DataType = reader.GetString(1), Size = DatabaseFunctions.GetInt32(reader, 2) });
                }
            }
            return columns;
        }

        private static List<Column> GetProperties(string tableName)
        {
            return GetColumns(tableName).Skip(1).ToList();
        }

        private static Column GetProperty(string tableName, string propName)
        {
            Column column = GetProperties(tableName).FirstOrDefault(c => c.Name.Equals(propName, StringComparison.OrdinalIgnoreCase));
            if (column == null)
                throw new ArgumentException(string.Format("{0} is not a custom property of {1}.", propName, tableName), "propName");
            return column;
        }

        private static bool IsSortable(Column column)
        {
            return column.DataType != "text" && column.DataType != "ntext" && column.DataType != "image";
        }

        public static bool IsCustom(string tableName, string fieldName)
        {
            string name = (fieldName ?? string.Empty).Trim().Trim('[', ']');
            return GetProperties(tableName).Any(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The names as query columns of the custom property table (aliased A, e.g. "A.City"); those of text and
        /// image columns, which cannot be sorted, only when includeUnsortable is set.
        /// </summary>
        public static IList<string> GetPropNamesForTable(string tableName, bool includeUnsortable)
        {
            return GetProperties(tableName).Where(c => includeUnsortable || IsSortable(c)).Select(c => "A." + c.Name).ToList();
        }

        /// <summary>The sortable custom properties' plain names.</summary>
        public static IList<string> GetPropNamesForTableClean(string tableName)
        {
            return GetProperties(tableName).Where(IsSortable).Select(c => c.Name).ToList();
        }

        public static Type GetTypeForProp(string tableName, string propName)
        {
            switch (GetProperty(tableName, propName).DataType)
            {
                case "bit": return typeof(bool);
                case "int": case "smallint": case "tinyint": return typeof(int);
                case "bigint": return typeof(long);
                case "real": case "float": case "decimal": case "numeric": case "money": return typeof(double);
                case "datetime": case "smalldatetime": case "date": case "datetime2": return typeof(DateTime);
                case "uniqueidentifier": return typeof(Guid);
                default: return typeof(string);
            }
        }

        /// <summary>The maximum length of a text property (-1 for max); 0 for other types.</summary>
        public static int GetCustomPropSize(string tableName, string propName)
        {
            return GetProperty(tableName, propName).Size;
        }

        /// <summary>The object's value of the property as text; empty when it has none.</summary>
        public static string GetCustomProp(string tableName, string propName, int objectID)
        {
            List<Column> columns = GetColumns(tableName);
            Column column = GetProperty(tableName, propName);
            using (SqlCommand command = SqlHelper.GetTextCommand(string.Format("SELECT [{0}] FROM [{1}CustomProperties] WHERE [{2}] = @id", column.Name, tableName, columns[0].Name)))
            {
                command.Parameters.AddWithValue("@id", objectID);
                object value = SqlHelper.ExecuteScalar(command);
                return value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Sets the object's value of the property, converted to the property's type.</summary>
        public static void SetCustomProp(string tableName, string propName, int objectID, object value)
        {
            List<Column> columns = GetColumns(tableName);
            Column column = GetProperty(tableName, propName);
            using (SqlCommand command = SqlHelper.GetTextCommand(string.Format("UPDATE [{1}CustomProperties] SET [{0}] = @value WHERE [{2}] = @id", column.Name, tableName, columns[0].Name)))
            {
                command.Parameters.AddWithValue("@value", ChangeType(value, GetTypeForProp(tableName, propName)) ?? DBNull.Value);
                command.Parameters.AddWithValue("@id", objectID);
                SqlHelper.ExecuteNonQuery(command);
            }
        }

        /// <summary>
        /// The value converted to the type (invariant culture); null for null, DBNull or, unless the type is
        /// string, empty text. "1" and "0" are read as booleans too.
        /// </summary>
        public static object ChangeType(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
                return null;
            string text = value as string;
            if (text != null && type != typeof(string))
            {
                text = text.Trim();
                if (text.Length == 0)
                    return null;
                if (type == typeof(bool) && (text == "1" || text == "0"))
                    return text == "1";
                if (type == typeof(Guid))
                    return new Guid(text);
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
