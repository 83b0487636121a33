/*
 * Converts between lists of DynamicQueryCondition and filter strings of the form
 * "filter:/Entity[pred AND pred]", and validates single conditions. Building a filter runs each
 * condition through GetPredicate, which parses and normalizes the value by the property's type and
 * lets the operator format the predicate. Parsing a filter splits the bracketed part on " AND "
 * and matches each piece against the known operator patterns to rebuild conditions. Both
 * directions rewrite wildcard characters of Pattern conditions, so text moving between the two
 * forms keeps "*" and "?" on the condition side and "%" and "_" on the filter side.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using ValteMex.Orion.Core.Strings;
using ValteMex.Shared;

namespace ValteMex.Orion.Web.Containers
{
	/// <summary>
	/// Utility class to operate dynamic queries
	/// </summary>
	public class DynamicQueryHelper
	{
        /// <summary>
        /// Dates with years outside 1754 to 9998 are rejected before they are written into a
        /// predicate.
        /// </summary>
        private const int MinSQLYear = 1754;
        private const int MaxSQLYear = 9998;

		/// <summary>
		/// Composes filter definition string from <paramref name="entityName"/> and list of <paramref name="conditions"/>
		/// </summary>
		/// <param name="entityName">Name of entity to query</param>
		/// <param name="conditions">Conditions to apply</param>
		public static string GetFilterDefinition(string entityName, IEnumerable<DynamicQueryCondition> conditions)
		{
			if (entityName == null)
				throw new ArgumentNullException("entityName");
			if (conditions == null)
				throw new ArgumentNullException("conditions");

			StringBuilder predicates = new StringBuilder();
			bool first = true;
		    string predicate;
			foreach (var condition in conditions)
			{
			    try
			    {
			        // ArgumentOutOfRangeException derives from ArgumentException, so out-of-range
			        // dates are caught here as well.
			        predicate = GetPredicate(condition);
			    }
			    catch (ArgumentException ex)
			    {
			        // A failing condition keeps its message in Error and is left out of the
			        // filter; the remaining conditions are still joined.
			        condition.Error = ex.Message;
			        continue;
			    }

			    if (!first)
					predicates.Append(predicatesJoinOperator);

				predicates.Append(predicate);
                first = false;
			}
			
			StringBuilder result = new StringBuilder();
			result.AppendFormat("filter:/{0}", entityName);
			// With no valid predicate the result is just "filter:/Entity", without brackets. For
			// entity "Nodes" and two valid conditions it is "filter:/Nodes[p1 AND p2]".
			if (predicates.Length > 0)
				result.AppendFormat("[{0}]", predicates.ToString());

			return result.ToString();
		}

		/// <summary>
		/// Gets entity name from the given <paramref name="filterDefinition"/>
		/// </summary>
		/// <param name="filterDefinition">SWQL-like filter</param>
		public static string GetEntity(string filterDefinition)
		{
			if (filterDefinition == null)
				throw new ArgumentNullException("filterDefinition");

			// For "filter:/Nodes[x]", prefixEnd is 7 and entityEnd is 13, so Substring(8, 5) gives
			// "Nodes". Without a '/', prefixEnd is -1 and the entity starts at index 0.
			int prefixEnd = filterDefinition.IndexOf('/');
			int entityEnd = filterDefinition.IndexOfAny(new char[] { '/', '[' }, prefixEnd + 1);

			if (entityEnd == -1)
				entityEnd = filterDefinition.Length;

			return filterDefinition.Substring(prefixEnd + 1, entityEnd - prefixEnd - 1);
		}
        
        /// <summary>
        /// Determines whether the given <paramref name="condition"/> is valid
        /// </summary>
        /// <param name="condition"></param>
        /// <returns>
        /// If the condition is valid returns true.
        /// Otherwise, returns false and error message is set to the <paramref name="condition"/> error property.
        /// </returns>
        public static bool ValidateCondition(DynamicQueryCondition condition)
        {
            try
            {
                // GetPredicate rewrites the Value of a Pattern condition, so validation alone
                // already turns "*" and "?" into "%" and "_".
                GetPredicate(condition);
                return true;
            }
            catch (ArgumentException ex)
            {
                condition.Error = ex.Message;
            }
            return false;
        }

		/// <summary>
		/// Gets all conditions from the <paramref name="filterDefinition"/>
		/// </summary>
		/// <param name="filterDefinition">SWQL-like filter definition</param>
		public static IEnumerable<DynamicQueryCondition> GetConditions(string filterDefinition)
		{
			if (filterDefinition == null)
				throw new ArgumentNullException("filterDefinition");

			List<DynamicQueryCondition> conditions = new List<DynamicQueryCondition>();

			// Taking the first '[' and the last ']' keeps any brackets inside the predicates in
			// the conditions text.
			int conditionsStart = filterDefinition.IndexOf('[');
			int conditionsEnd = filterDefinition.LastIndexOf(']');

			if (conditionsStart == -1 || conditionsEnd == -1)
				return conditions;

			string conditionsString = filterDefinition.Substring(conditionsStart + 1, conditionsEnd - conditionsStart - 1);
			
			// The same " AND " used for joining is used for splitting, so a value that itself
			// contains " AND " is split into separate pieces.
			string[] conditionsInString = conditionsString.Split(new string[] { predicatesJoinOperator }, StringSplitOptions.None);
			string entity = DynamicQueryHelper.GetEntity(filterDefinition);

			foreach (var conditionInString in conditionsInString)
				conditions.Add(GetCondition(entity, conditionInString));

			return conditions;
		}

		#region Private methods
		private static string GetPredicate(DynamicQueryCondition condition)
        {
            string property = condition.Property.NameForMemberDefinition;

            // This assignment changes the caller's condition object, not just the local copy of
            // the value.
            if (condition.Operator == DynamicQueryOperator.Pattern)
                condition.Value = condition.Value.Replace('*', '%').Replace('?', '_');

            string value = condition.Value;
            // The conversion below runs only for types with a public static Parse(string). Any
            // other type passes the value through unchanged.
            MethodInfo parseMethod = condition.Property.NetType
                                     .GetMethod("Parse", new Type[] { typeof(string) });

            if (parseMethod != null)
            {
                try
                {
                    if (condition.Property.IsStatus)
                    {
                        int statusId;
                        // int.MinValue stands in for "not a number", so a textual value is matched
                        // only by its short description.
                        if (!int.TryParse(value, out statusId))
                            statusId = int.MinValue;

                        var status = StatusInfo.AllStatuses.Values.FirstOrDefault(s => s.ShortDescription.Equals(value, StringComparison.OrdinalIgnoreCase) || s.StatusId == statusId);
                        if (status != null)
                        {
                            value = status.StatusId.ToString();
                        }
                        else
                        {
                            // This is not an ArgumentOutOfRangeException, so the general handler
                            // below catches it and throws the status message chosen there instead.
                            throw new ArgumentException(Resources.Containers_Condition_Value_invalid_status, "condition");
                        }
                    }
                    else if (condition.Property.IsDateTime)
                    {
                        // AssumeUniversal reads a value without an offset as UTC. ToUniversalTime
                        // then turns the result back into UTC before it is formatted with the
                        // invariant culture.
                        DateTime parsedDate = DateTime.Parse(value,
                                                             CultureInfo.InvariantCulture,
                                                             DateTimeStyles.AssumeUniversal);

                        if (parsedDate.Year < MinSQLYear || parsedDate.Year > MaxSQLYear)
                            throw new ArgumentOutOfRangeException("condition",
                                                                  string.Format(Resources.Containers_Condition_Value_invalid_date,
                                                                                new DateTime(MinSQLYear, 1, 1),
                                                                                new DateTime(MaxSQLYear, 12, 31)));

                        value = string.Format(CultureInfo.InvariantCulture,
                                              "{0}",
                                              parsedDate.ToUniversalTime());
                    }
                    else if (condition.Property.IsDecimal)
                    {
                        object v = parseMethod.Invoke(null, new object[] { value });

                        // The format always keeps at least one decimal and at most ten, so 3
                        // becomes "3.0" and 2.5 stays "2.5".
                        value = string.Format(CultureInfo.InvariantCulture,
                                              "{0:0.0#########}",
                                              v);
                    }
                    else
                    {
                        object v = parseMethod.Invoke(null, new object[] { value });

                        value = string.Format(CultureInfo.InvariantCulture, "{0}", v);
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // Rethrown unchanged so the date-range message reaches the caller instead of
                    // the generic one below.
                    throw;
                }
                catch (Exception)
                {
                    string message = string.Empty;
                    // Failures from Parse reach here, wrapped by Invoke, and are replaced by a
                    // message for the property kind. Kinds not listed get an empty message.
                    if (condition.Property.IsStatus)
                        message = Resources.LIBCODE_VB0_24;
                    else if (condition.Property.IsNumeric)
                        message = Resources.LIBCODE_VB0_25;
                    else if (condition.Property.IsBoolean)
                        message = Resources.LIBCODE_VB0_26;
                    else if (condition.Property.IsDateTime)
                        message = string.Format(Resources.LIBCODE_VB0_27,
                                                CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);

                    throw new ArgumentException(message);
                }
            }

	        // The third argument is true for every non-numeric property and is passed to the
	        // operator's formatting.
	        return condition.Operator.Format(
                property, 
                value, 
                !condition.Property.IsNumeric);
		}

        private static DynamicQueryCondition GetCondition(string entity, string predicate)
        {
            // Operators are tried in list order and the first regex match wins, so a pattern that
            // also matches another operator's text must come after it.
            foreach (var queryOperator in DynamicQueryOperator.Operators)
            {
                var match = Regex.Match(predicate, queryOperator.RegexPattern);
                if (match.Success)
                {
                    var propertyParts = match.Groups["property"].Value.Split('.');
                    string propertyName;
                    string navigationName = null;
                    // "Nav.Name" gives a navigation name and a property name. Any parts after the
                    // second are ignored.
                    if (propertyParts.Length > 1)
                    {
                        navigationName = propertyParts[0];
                        propertyName = propertyParts[1];
                    }
                    else
                    {
                        propertyName = propertyParts[0];
                    }

                    var condition = new DynamicQueryCondition()
                        {
                            Operator = queryOperator,
                            Property = new EntityProperty()
                                {
                                    Name = propertyName,
                                    CustomPropertyNavigationName = navigationName,
                                    EntityName = entity
                                },
                            Value = match.Groups["value"].Value.Trim('\'')
                        };

                    if (condition.Property.IsStatus)
                    {
                        int statusId;
                        // A value that is not a number leaves statusId at 0, and the status for 0
                        // is looked up.
                        int.TryParse(condition.Value, out statusId);
                        condition.Value = StatusInfo.GetStatus(statusId).ShortDescription;
                    }
                    // Every "_" becomes "?", including an underscore that was part of the literal
                    // text.
                    if (condition.Operator == DynamicQueryOperator.Pattern)
                        condition.Value = condition.Value.Replace('%', '*').Replace('_', '?');

                    return condition;
                }
            }

            return null;
        }
		#endregion

		/// <summary>
		/// Used both to join predicates when building a filter and to split them when parsing one.
		/// </summary>
		private static readonly string predicatesJoinOperator = " AND ";

        private static readonly Logging.Log _log = new Logging.Log();
    }
}
