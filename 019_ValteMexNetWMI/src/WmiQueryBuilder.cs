/*
 * Static helpers that build WQL select queries and grow their WHERE clause one condition at a
 * time.
 */
using System;
using System.Management;

namespace ValteMex.Net.WMI
{
	public static class WmiQueryBuilder
	{

		public enum WQLConditionType
		{
			None,
			Or,
			And,
		}

		public static SelectQuery GetSelectQuery(string queryclassName, params string[] selecteFields)
		{
			var query = new SelectQuery(queryclassName, null, selecteFields);
			return query;
		}

		/// <summary>
		/// Joins one equality test per value with OR and adds quotes only when TDataType is string:
		/// values 1 and 2 for Id give "Id = 1 OR Id = 2", and "a" for Name gives Name = "a". No
		/// values give an empty string, which AddCondition rejects.
		/// </summary>
		public static string BuildConditionString<TDataType>(string fieldName, params TDataType[] filteredValues) where TDataType : IConvertible, IComparable<TDataType>
		{
			string conditionString = String.Empty;
			foreach (var val in filteredValues)
			{
				string stringVal = Convert.ToString(val);
				string part = String.Empty;
				if (typeof(TDataType) == typeof(String))
				{
					part = String.Format("{0} = \"{1}\"", fieldName, stringVal);
				}
				else
				{
					part = String.Format("{0} = {1}", fieldName, stringVal);
				}

				if (!String.IsNullOrEmpty(conditionString))
				{
					conditionString += " OR ";
				}
				conditionString += part;
			}

			return conditionString;
		}

		public static string EscapeBackSlashes(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				text = text.Replace("\\", "\\\\");
			}
			return text;
		}

		public static void AddCondition(SelectQuery query, string condition, WQLConditionType conditionType)
		{
			if (String.IsNullOrEmpty(condition))
			{
				throw new ArgumentNullException("condition");
			}

			// Each backslash is doubled once as the condition is added, so C:\dir becomes C:\\dir;
			// text already in the query is not escaped again.
			condition = EscapeBackSlashes(condition);
			WQLConditionType currentConditionType = conditionType;

			if (String.IsNullOrEmpty(query.Condition))
			{
				// When there is no existing condition, the requested conjunction is ignored;
				// passing None to a query that already has a condition replaces it.
				currentConditionType = WQLConditionType.None;
			}

			string conjuction = null;
			switch (currentConditionType)
			{
				case WQLConditionType.None:
					conjuction = String.Empty;
					break;
				case WQLConditionType.Or:
					conjuction = "OR";
					break;
				case WQLConditionType.And:
					conjuction = "AND";
					break;
			}

			if (String.IsNullOrEmpty(conjuction))
			{
				query.Condition = condition;
			}
			else
			{
				// Both conditions are parenthesised so their ORs stay grouped, e.g. "(A OR
				// B) AND (C)".
				query.Condition = String.Format("({0}) {1} ({2})", query.Condition, conjuction, condition);
			}
		}
	}
}
