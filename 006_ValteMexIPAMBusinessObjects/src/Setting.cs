/*
 * Stores one named configuration value as text, tagged with a SettingValueType, and converts typed
 * values to and from that text. Each SetValue overload formats its input with invariant culture
 * and records the type. Booleans are stored lowercased and TimeSpans as tick counts. Each
 * TryGetValue overload accepts its own type or String and parses the text back. Setters, SetName
 * and SetValue OR into one dirty flag, which FromDataReader clears after loading a row. Validate
 * checks name, category, scope and type together and throws a single ValidateException listing
 * every problem.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name = "Setting", Namespace = "http://www.valtemex.com/ipam")]
    [KnownType(typeof(SettingValueType))]
    [KnownType(typeof(SettingCategory))]
    public class Setting : IValidate, ICloneable
    {
        public const string EIM_ENTITYNAME = "IPAM.Setting";
        public const string EIM_ASSIGNEDTO = "AssignedTo";
        public const string EIM_CATEGORY = "Category";
        public const string EIM_NAME = "Name";
        public const string EIM_VALUETYPE = "ValueType";
        public const string EIM_VALUE = "Value";

        #region Fields

        /// <summary>
        /// _assignedTo must be null for a Global setting and non-null for every other category, as
        /// Validate enforces.
        /// </summary>
        [DataMember(Name = "AssignedTo")]
        internal string _assignedTo;
        [DataMember(Name = "Category")]
        internal SettingCategory _category = SettingCategory.Unknown;
        [DataMember(Name = "Name")]
        internal string _name;
        [DataMember(Name = "ValueType")]
        internal SettingValueType _valueType = SettingValueType.Unknown;
        [DataMember(Name = "Value")]
        internal string _value;

        /// <summary>
        /// Set by the AssignedTo and Category setters, SetName and the SetValue overloads, and
        /// cleared only through IsDirty. A Setting from any parameterized constructor starts dirty,
        /// because SetValue changes ValueType away from Unknown.
        /// </summary>
        private bool _isDirty;

        #endregion

        #region Properties

        public string AssignedTo
        {
            get { return _assignedTo; }
            set
            {
                // Like Category this keeps the object dirty if an earlier property already
                // changed it.
                _isDirty |= _assignedTo != value;
                _assignedTo = value;
            }
        }

        public SettingCategory Category
        {
            get { return _category; }
            set
            {
                _isDirty |= (value != _category);
                _category = value;
            }
        }

        /// <summary>
        /// Name, Value and ValueType have no setters; they change only through SetName, the
        /// SetValue overloads, the constructors or FromDataReader.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        public string Value
        {
            get { return _value; }
        }

        public SettingValueType ValueType
        {
            get { return _valueType; }
        }
        #endregion

        #region Constructors

        public Setting() {}

        /// <summary>
        /// The public constructors take the name as an enum member and format it with SetName; the
        /// internal ones below store the name string as given.
        /// </summary>
        public Setting(SettingCategory category, Enum name, string value)
        {
            Category = category;
            SetName(name);
            SetValue(value);
        }

        public Setting(SettingCategory category, Enum name, int? value)
        {
            Category = category;
            SetName(name);
            SetValue(value);
        }

        public Setting(SettingCategory category, Enum name, bool? value)
        {
            Category = category;
            SetName(name);
            SetValue(value);
        }

        public Setting(SettingCategory category, Enum name, DateTime? value)
        {
            Category = category;
            SetName(name);
            SetValue(value);
        }

        public Setting(SettingCategory category, Enum name, TimeSpan? value)
        {
            Category = category;
            SetName(name);
            SetValue(value);
        }

        /// <summary>
        /// Assigns _name directly, so the name skips the EnumType.Member formatting and is not
        /// compared for the dirty flag.
        /// </summary>
        internal Setting(SettingCategory category, string name, TimeSpan? value)
        {
            Category = category;
            _name = name;
            SetValue(value);
        }

        internal Setting(SettingCategory category, string name, int? value)
        {
            Category = category;
            _name = name;
            SetValue(value);
        }

        internal Setting(SettingCategory category, string name, string value)
        {
            Category = category;
            _name = name;
            SetValue(value);
        }

        internal Setting(SettingCategory category, string name, bool? value)
        {
            Category = category;
            _name = name;
            SetValue(value);
        }

		internal Setting(SettingCategory category, string name, DateTime? value)
		{
		    Category = category;
		    _name = name;
		    SetValue(value);
		}

        #endregion

        #region TryGetValue Methods

        // each Setting needs to know how to stringize it's own value. This is messy
        // but we can encapsulate the necessary bits within the Setting class

        public bool TryGetValue(out string value)
        {
            // Only a String-typed setting yields a string; the raw text is returned, null
            // included.
            value = null;
            if (_valueType != SettingValueType.String) return false;
            value = _value;
            return true;
        }

        /// <summary>
        /// The typed readers also accept String-typed settings and parse their text. A null value
        /// counts as success with a null result, and unparseable text returns false. Example:
        /// ValueType String with Value "42" gives true and 42; Value "abc" gives false.
        /// </summary>
        public bool TryGetValue(out int? value)
        {
            value = null;
            if (_valueType != SettingValueType.Integer && _valueType != SettingValueType.String) return false;
            if (_value == null) return true;
            int data;
            if (!int.TryParse(_value, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat, out data)) return false;
            value = data;
            return true;
        }

        /// <summary>
        /// bool.TryParse ignores case, so both "true" written by SetValue and "True" stored as a
        /// String setting parse.
        /// </summary>
        public bool TryGetValue(out bool? value)
        {
            value = null;
            if (_valueType != SettingValueType.Boolean && _valueType != SettingValueType.String) return false;
            if (_value == null) return true;
            bool data;
            if (!bool.TryParse(_value, out data)) return false;
            value = data;
            return true;
        }

        /// <summary>
        /// Parses with the invariant format, allows leading, trailing and inner whitespace, and
        /// treats text without a time zone as local time.
        /// </summary>
        public bool TryGetValue(out DateTime? value)
        {
            value = null;
            if (_valueType != SettingValueType.DateTime && _valueType != SettingValueType.String) return false;
            if (_value == null) return true;
            DateTime data;
            if (!DateTime.TryParse(_value, CultureInfo.InvariantCulture.DateTimeFormat,
                                   DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite |
                                   DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal,
                                   out data))
                return false;
            value = data;
			return true;
        }

        /// <summary>
        /// The text is a tick count, not a TimeSpan format: "600000000" becomes one minute (60 s ×
        /// 10,000,000 ticks). NumberStyles.Number also lets "600,000,000" parse.
        /// </summary>
        public bool TryGetValue(out TimeSpan? value)
        {
            value = null;
            if (_valueType != SettingValueType.TimeSpan && _valueType != SettingValueType.String) return false;
            if (_value == null) return true;
            long data;
            if (!long.TryParse(_value, NumberStyles.Number, CultureInfo.InvariantCulture.NumberFormat, out data)) return false;
            value = new TimeSpan(data);
            return true;
        }

        /// <summary>
        /// AllowExponent lets text such as "1.5E3" parse, giving 1500.
        /// </summary>
        public bool TryGetValue(out double? value)
        {
            value = null;
            if (_valueType != SettingValueType.Double && _valueType != SettingValueType.String) return false;
            if (_value == null) return true;
            double data;
            if (!double.TryParse(_value, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture.NumberFormat, out data)) return false;
            value = data;
            return true;
        }

        #endregion

        #region SetValue Methods

        /// <summary>
        /// Joins the enum's type name and member name, so member Timeout of an enum Polling gives
        /// "Polling.Timeout", the two-part form Validate requires. For a value with no named
        /// member, Enum.GetName returns null, leaving "Polling.". A null e throws at GetType.
        /// </summary>
        public void SetName(Enum e)
        {
            Type enumType = e.GetType();
            string name = enumType.Name + "." + Enum.GetName(enumType, e);

            // OR keeps the object dirty if an earlier change was made; otherwise it becomes dirty
            // only when the name differs.
            _isDirty |= name != _name;

            _name = name;
        }

        public void SetValue(string value)
        {
            const SettingValueType valueType = SettingValueType.String;
            string data = value;

            // Dirty when either the type or the text changes. Calling SetValue(5) on a String
            // setting holding "5" marks it dirty even though the text stays "5".
            _isDirty |= valueType != _valueType || _value != data;

            _valueType = valueType;
            _value = data;
        }

        public void SetValue(int? value)
        {
            SettingValueType valueType = SettingValueType.Integer;
            string data = null;
            // Invariant formatting keeps the text independent of the current culture, matching the
            // invariant parse in TryGetValue(out int?).
            if (value != null) data = value.Value.ToString(CultureInfo.InvariantCulture.NumberFormat);

            _isDirty |= valueType != _valueType || _value != data;

            _valueType = valueType;
            _value = data;
        }

        public void SetValue(bool? value)
        {
            SettingValueType valueType = SettingValueType.Boolean;
            string data = null;
            // Stored as "true" or "false".
            if (value != null) data = value.Value.ToString().ToLowerInvariant(); // bool casing is important, don't depend on ToString being clever

            _isDirty |= valueType != _valueType || _value != data;

            _valueType = valueType;
            _value = data;
        }

        public void SetValue(DateTime? value)
        {
            SettingValueType valueType = SettingValueType.DateTime;
            string data = null;
            // The invariant general pattern writes month/day/year and whole seconds. Fractions of
            // a second and the DateTimeKind are not stored, and TryGetValue(out DateTime?) reads
            // the text back as local time.
            if (value != null) data = value.Value.ToString(CultureInfo.InvariantCulture.DateTimeFormat);

            _isDirty |= valueType != _valueType || _value != data;

            _valueType = valueType;
            _value = data;
        }

        public void SetValue(TimeSpan? value)
        {
            SettingValueType valueType = SettingValueType.TimeSpan;
            string data = null;
            // Stored as ticks, so TimeSpan.FromSeconds(90) becomes "900000000"; TryGetValue(out
            // TimeSpan?) rebuilds it with new TimeSpan(ticks).
            if (value != null) data = value.Value.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat);

            _isDirty |= valueType != _valueType || _value != data;

            _valueType = valueType;
            _value = data;
        }

        public void SetValue(double? value)
        {
            SettingValueType valueType = SettingValueType.Double;
            string data = null;
            // Invariant double formatting can produce exponent text for very large or small
            // numbers, and TryGetValue(out double?) allows exponents, so that text parses back.
            if (value != null) data = value.Value.ToString(CultureInfo.InvariantCulture.NumberFormat);

            _isDirty |= valueType != _valueType || _value != data;

            _valueType = valueType;
            _value = data;
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// The setter lets callers clear or force the flag; FromDataReader uses it to clear after
        /// loading.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        /// <summary>
        /// A setting counts as new only while it has no name. Every public parameterized
        /// constructor sets one through SetName, so only the parameterless constructor, or an
        /// internal one given a null name, leaves it new.
        /// </summary>
        public bool IsNew
        {
            get { return _name == null; }
        }

        /// <summary>
        /// Runs Validate and turns any exception into false, so the messages are lost; call
        /// Validate directly to get them.
        /// </summary>
        public bool IsValid
        {
            get
            {
                try
                {
                    Validate();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void Validate()
        {
            // Every check adds to this list before anything is thrown, so a single call reports
            // all failures together.
            var validationErrors = new List<ValidationMessage>();

            if (string.IsNullOrEmpty(Name))
                validationErrors.Add(new ValidationMessage(EIM_NAME,
                                                           "Setting Name must have a non-blank name"));

            // The two-part name check runs only when Category is known and Name is non-empty, so a
            // blank name or an Unknown category doesn't also trigger it. Example: "Timeout" with
            // category Global fails it, while "Polling.Timeout" passes.
            if (Category == SettingCategory.Unknown)
                validationErrors.Add(new ValidationMessage(EIM_CATEGORY,
                                                           string.Format("Setting '{0}' Category must have a known value",
                                                                         Name)));
            else // check this only if both Name and Category are valid
                if (!string.IsNullOrEmpty(Name) && !Name.Contains("."))
                    validationErrors.Add(new ValidationMessage(EIM_NAME,
                                                               string.Format(
                                                                   "Setting '{0}' Name must have at least two parts: SettingGroup.ItemName",
                                                                   Name)));
                
            
            // Global settings need AssignedTo null, and every other category needs it set. Unknown
            // counts as non-Global here, so an Unknown category with null AssignedTo yields both
            // the category error and this association error.
            if (AssignedTo != null && Category == SettingCategory.Global)
                validationErrors.Add(new ValidationMessage(EIM_ASSIGNEDTO,
                                                           string.Format("Global Setting '{0}' must not be associated with 'null'",
                                                                         Name)));

            if (AssignedTo == null && Category != SettingCategory.Global)
                validationErrors.Add(new ValidationMessage(EIM_ASSIGNEDTO,
                                                           string.Format("Setting '{0}' must be associated with an entity",
                                                                         Name)));

            // A Setting on which no SetValue was ever called keeps ValueType Unknown and fails
            // here.
            if (ValueType == SettingValueType.Unknown)
                validationErrors.Add(new ValidationMessage(EIM_NAME,
                                                           string.Format("Setting '{0}' must have a known value type",
                                                                         Name)));

            if (validationErrors.Count == 0)
                return;

            // Name ?? "" keeps the summary message well formed when Name is null.
            throw new ValidateException(
                string.Format("Setting '{0}' has at least one validation error.", Name ?? ""), validationErrors);
        }

        #region Conversion (BO <-> DataTransferObject)

        /// <summary>
        /// The five column names that FromDataReader reads.
        /// </summary>
        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            get
            {
                yield return EIM_ASSIGNEDTO;
                yield return EIM_CATEGORY;
                yield return EIM_NAME;
                yield return EIM_VALUETYPE;
                yield return EIM_VALUE;
            }
        }

        public static Setting FromDataReader(IDataReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader must not be null");

            // Name and ValueType are mandatory and are checked first; AssignedTo, Category and
            // Value may be DB null.
            int nameOrdinal = reader.GetOrdinal(EIM_NAME);
            if (nameOrdinal < 0) throw new InvalidOperationException("Setting Name is not present within dataset");
            if (reader.IsDBNull(nameOrdinal))
                throw new InvalidOperationException("Setting Name is not allowed to be NULL");

            int valueTypeOrdinal = reader.GetOrdinal(EIM_VALUETYPE);
            if (valueTypeOrdinal < 0) throw new InvalidOperationException("Value Type is not present within dataset");
            if (reader.IsDBNull(valueTypeOrdinal))
                throw new InvalidOperationException("Value Type is not allowed to be NULL");
            // The stored integer must be a defined SettingValueType, so an out-of-range code fails
            // the load instead of producing an undefined enum value.
            var valueType = (int) reader.GetInt32(valueTypeOrdinal);
            if (!Enum.IsDefined(typeof (SettingValueType), valueType))
                throw new InvalidOperationException(string.Format("Value Type '{0}' is not a valid value", valueType));

            var setting = new Setting();

            int assignedToOrdinal = reader.GetOrdinal(EIM_ASSIGNEDTO);
            int categoryOrdinal = reader.GetOrdinal(EIM_CATEGORY);
            int valueOrdinal = reader.GetOrdinal(EIM_VALUE);

            // Name and ValueType are written to the fields directly, bypassing SetName and
            // SetValue, so the stored text is kept without being reformatted.
            setting._name = DatabaseFunctions.GetString(reader, nameOrdinal);
            setting._valueType = (SettingValueType) valueType;

            // AssignedTo is allowed to be null if Setting is a global one
            if (!reader.IsDBNull(assignedToOrdinal))
                setting._assignedTo = DatabaseFunctions.GetString(reader, assignedToOrdinal);

            // A DB null category leaves Category at Unknown, which Validate rejects.
            if (!reader.IsDBNull(categoryOrdinal))
            {
                var category = (int) reader.GetInt32(categoryOrdinal);
                if (!Enum.IsDefined(typeof (SettingCategory), category))
                    throw new InvalidOperationException(string.Format("Setting Category '{0}' is not a valid value", category));
                // This goes through the Category setter and can raise the dirty flag, which the
                // line below clears.
                setting.Category = (SettingCategory) category;
            }

            if (!reader.IsDBNull(valueOrdinal))
                setting._value = DatabaseFunctions.GetString(reader, valueOrdinal);
            // Clears the flag so a freshly loaded setting reports no pending change.
            setting.IsDirty = false;
            return setting;
        }

        #endregion

        #region Misc methods

        public object Clone()
        {
            // The shallow copy keeps the dirty flag. Every field is a string, an enum or a bool,
            // so the copy shares no mutable state with the original.
            return MemberwiseClone();
        }
        #endregion


        #endregion
    }
}
