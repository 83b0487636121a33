/*
 * Describes one property of an entity: its names, its type as a string and its grouping and
 * filtering flags. NetType resolves the type string, and the Is* checks classify the property by
 * that resolved type. The name properties join the entity, an optional custom-property navigation
 * name and the property name with dots.
 */
using System;
using System.Linq;

namespace ValteMex.Orion.Web.Containers
{
    public class EntityProperty
    {
        public string EntityAlias { get; set; }
        public string EntityName { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public bool IsNavigable { get; set; }

        public bool GroupBy { get; set; }
        public bool FilterBy { get; set; }

        public bool IsCustom { get; set; }
        public string CustomPropertyNavigationName { get; set; }

        private string displayName;
        public string DisplayName
        {
            // An empty or null display name falls back to Name, so a display name is available
            // whenever Name is set.
            get { return string.IsNullOrEmpty(displayName) ? Name : displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// Returns null when the type string cannot be resolved; in that case IsString, IsNumeric,
        /// IsDecimal, IsBoolean and IsDateTime are all false.
        /// </summary>
        public Type NetType
        {
            get
            {
                // Any property named Status, or ending in ".Status", is treated as int whatever
                // its declared type.
                if (IsStatus) return typeof(int);

                // Type resolution does not throw on failure and ignores case.
                Type type = System.Type.GetType(Type, false, true);
                return type;
            }
        }

        public bool IsString
        {
            get { return NetType == typeof(String); }
        }

        public bool IsNumeric
        {
            get { return new[] { typeof(Int16), typeof(Int32), typeof(Int64), typeof(Double), typeof(Single), typeof(Decimal) }.Contains(NetType); }
        }

        public bool IsDecimal
        {
            get { return new[] { typeof(Double), typeof(Single), typeof(Decimal) }.Contains(NetType); }
        }

        public bool IsBoolean
        {
            get { return NetType == typeof(Boolean); }
        }

        public bool IsDateTime
        {
            get { return NetType == typeof(DateTime); }
        }

        public bool IsStatus
        {
            get { return Name.Equals("Status", StringComparison.OrdinalIgnoreCase) || Name.EndsWith(".Status", StringComparison.OrdinalIgnoreCase); }
        }

        public bool IsIpAddressType
        {
            get
            {
                return Name.Equals("IPAddressType", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Uses the full entity name when there is no alias. The navigation segment is added
        /// whenever it is non-empty, whatever the value of IsCustom.
        /// </summary>
        public string FullyQualifiedName
        {
            get
            {
                string aliasOrName = !string.IsNullOrEmpty(EntityAlias) ?
                    EntityAlias : EntityName;
                return GetFullyQualifiedName(aliasOrName, Name, CustomPropertyNavigationName);
            }
        }

        /// <summary>
        /// Without an alias, only the last dot segment of EntityName is kept. For example, "X.Y.Z"
        /// with Name "Caption" gives "Z.Caption". The navigation segment appears only when IsCustom
        /// is true.
        /// </summary>
        public string QualifiedName
        {
            get
            {
                string aliasOrName = !string.IsNullOrEmpty(EntityAlias) ?
                    EntityAlias : EntityName.Split('.').Last();
                if (IsCustom) return string.Format("{0}.{1}.{2}", aliasOrName, CustomPropertyNavigationName, Name);
                return string.Format("{0}.{1}", aliasOrName, Name);
            }
        }

        /// <summary>
        /// Leaves out the entity, so the result is either "nav.Name" or just "Name".
        /// </summary>
        public string NameForMemberDefinition
        {
            get
            {

               if (!string.IsNullOrEmpty(CustomPropertyNavigationName))
                 return string.Format("{0}.{1}", CustomPropertyNavigationName, Name );
              else
                return string.Format("{0}", Name );
            }
        }

        public static string GetFullyQualifiedName(string entityName, string propertyName)
        {
            return GetFullyQualifiedName(entityName, propertyName, null);
        }

        public static string GetFullyQualifiedName(string entityName, string propertyName, string customPropertyNavigationName)
        {
            if (!string.IsNullOrEmpty(customPropertyNavigationName)) return string.Format("{0}.{1}.{2}", entityName, customPropertyNavigationName, propertyName);

            return string.Format("{0}.{1}", entityName, propertyName);
        }
    }
}
