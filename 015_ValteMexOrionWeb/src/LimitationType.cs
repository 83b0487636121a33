namespace ValteMex.Orion.Web
{
    /// <summary>
    /// A kind of limitation: which table (or, for a SWIS limitation, which entity) and field it
    /// filters on, and how its items match.
    /// </summary>
    public class LimitationType
    {
        public LimitationType(int limitationTypeID, string name, string tableName, string fieldName, LimitationMethod method,
            bool isSystem, string description, bool isSwisLimitation)
        {
            LimitationTypeID = limitationTypeID;
            Name = name;
            TableName = tableName;
            FieldName = fieldName;
            Method = method;
            IsSystem = isSystem;
            Description = description;
            IsSwisLimitation = isSwisLimitation;
        }

        public int LimitationTypeID { get; private set; }
        public string Name { get; private set; }
        public string TableName { get; private set; }
        public string FieldName { get; private set; }
        public LimitationMethod Method { get; private set; }
        public bool IsSystem { get; private set; }
        public string Description { get; private set; }
        public bool IsSwisLimitation { get; private set; }

        /// <summary>
        /// The SWIS entity of a SWIS limitation: its table column holds the entity name.
        /// </summary>
        public string EntityName
        {
            get { return TableName; }
        }

        /// <summary>
        /// The name that qualifies the field in a where-clause.
        /// </summary>
        public string WhereClauseTableName
        {
            get { return TableName; }
        }
    }
}
