/*
 * Wraps one page of tabular results with a total row count and optional empty-state text and
 * message fields, and lets JavaScriptSerializer write it as a flat object with those five keys.
 * The shorter constructors chain down to the five-argument one and fill the strings they omit with
 * empty strings. The converter only writes; reading such JSON back is refused with
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Script.Serialization;

namespace ValteMex.Orion.Web
{
	public class PageableDataTable
	{
		public PageableDataTable(DataTable table, long totalRows)
			: this(table, totalRows, String.Empty)
		{

		}

		public PageableDataTable(DataTable table, long totalRows, string emptyText)
			: this(table, totalRows, emptyText, string.Empty, string.Empty)
		{
		}

		public PageableDataTable(DataTable table, long totalRows, string emptyText, string messagePriority, string messageType)
		{
			this.DataTable = table;
			this.TotalRows = totalRows;
			this.EmptyText = emptyText;
			this.MessagePriority = messagePriority;
			this.MessageType = messageType;
		}

        /// <summary>
        /// Builds a new instance on every read, with a null DataTable, TotalRows 0 and empty
        /// strings, so a caller may change it without affecting others.
        /// </summary>
        public static PageableDataTable EmptyTable
        {
            get { return new PageableDataTable(null, 0); }
        }

        public string EmptyText { get; set; }

        public string MessagePriority { get; set; }

        public string MessageType { get; set; }

        /// <summary>
        /// Stored as given; nothing checks it against DataTable.Rows.Count, so it can hold a count
        /// across all pages.
        /// </summary>
        public long TotalRows { get; set; }

        public DataTable DataTable { get; set; }
    }

    public class PageableDataTableConverter : JavaScriptConverter
    {
        public override IEnumerable<Type> SupportedTypes
        {
            get { return new Type[] { typeof(PageableDataTable) }; }
        }

        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            PageableDataTable table = obj as PageableDataTable;

            if (table != null)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();

                dictionary["DataTable"] = table.DataTable;
                dictionary["TotalRows"] = table.TotalRows;
                dictionary["EmptyText"] = table.EmptyText;
                dictionary["MessagePriority"] = table.MessagePriority;
                dictionary["MessageType"] = table.MessageType;

                return dictionary;
            }
            // Any object that is not a PageableDataTable, including null, is written as an empty
            // object.
            return new Dictionary<string, object>();
        }
    }
}
