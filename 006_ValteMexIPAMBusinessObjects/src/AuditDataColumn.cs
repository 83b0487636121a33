using System;
using System.Data;

namespace ValteMex.IPAM.BusinessObjects
{
    /// <summary>
    /// It`s a helper class for IAuditable implementors
    /// </summary>
    public class AuditDataColumn: DataColumn
    {
        /// <summary>
        /// Null unless the implementor sets it; the column name alone then identifies the audited
        /// value.
        /// </summary>
        private string customFieldName;
        /// <summary>
        /// Name if the customproperty to audit. Should be set by the implementors, if they are specific for values related
        /// </summary>
        public string CustomFieldName
        {
            get { return this.customFieldName; }
            set { this.customFieldName = value; }
        }

        /// <summary>
        /// Initialize an instance of AuditDataColumn with the given params
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="type"></param>
        public AuditDataColumn(string columnName, Type type): base(columnName, type) {  }
    }
}
