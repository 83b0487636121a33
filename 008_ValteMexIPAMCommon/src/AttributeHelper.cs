using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;

namespace ValteMex.IPAM.Common
{
	public static class AttributeHelper
	{
		#region GetEnumDescription
		/// <summary>
		/// Returns description from DescriptionAttribute for enum type
		/// </summary>
		/// <param name="enumValue">enum value</param>
		/// <returns>value description</returns>
		public static string GetEnumDescription(object enumValue)
		{
			DescriptionAttribute attrib = GetEnumAttribute<DescriptionAttribute>(enumValue);
			// Without a DescriptionAttribute the enum name itself is the label, so the result is
			// never null.
			if (attrib == null)
				return enumValue.ToString();
			return attrib.Description;
		}

		#region Generic --> GetEnumAttribute<TAttribute>
		/// <summary>
		/// Returns generic attribute for enum type
		/// </summary>
		/// <param name="enumValue">enum value</param>
		/// <returns>attribute of type TAttribute</returns>
		public static TAttribute GetEnumAttribute<TAttribute>(object enumValue) where TAttribute : Attribute
		{
            // A null value is rejected here, so GetEnumDescription also throws
            // ArgumentNullException on null rather than returning a label.
            if (enumValue == null) throw new ArgumentNullException("enumValue");

			Type enumType = enumValue.GetType();
			// ToString gives the member name only for a value defined in the enum; an undefined
			// value yields digits, no member is found, and null is returned.
			MemberInfo[] memberInfos = enumType.GetMember(enumValue.ToString());
			if (memberInfos != null && memberInfos.Length > 0)
			{
				// Inherited attributes are not searched here, unlike GetAttribute, and only the
				// first match is returned.
				object[] attribs = memberInfos[0].GetCustomAttributes(typeof(TAttribute), false);
				if (attribs != null && attribs.Length > 0)
					return (TAttribute)attribs[0];
			}
			return null;
		}
		#endregion
		#endregion

        #region GetAttribute<Attribute> - Used for getting a property attribute
        /// <summary>
        /// Get the property attributes
        /// </summary>
        /// <example>
        /// <code>AttributeHelper.GetAttribute&lt;DescriptionAttribute&gt;(p.PropertyInfo).Description</code>
        /// </example>
        /// <typeparam name="TAttribute">The type of the attribute to return</typeparam>
        /// <param name="propertyInfo">The property to get the attribute of </param>
        /// <returns>The instance of the TAttribute class, or null if the property has none</returns>
        public static TAttribute GetAttribute<TAttribute>(PropertyInfo propertyInfo) where TAttribute : Attribute
        {
            if (propertyInfo == null) throw new ArgumentNullException("propertyInfo");
            // Passing true also searches base declarations of an overridden property.
            object[] attribs = propertyInfo.GetCustomAttributes(typeof(TAttribute), true);
            if (attribs != null && attribs.Length > 0)
                return (TAttribute)attribs[0];

            return null;
        } 
        #endregion
	}
}
