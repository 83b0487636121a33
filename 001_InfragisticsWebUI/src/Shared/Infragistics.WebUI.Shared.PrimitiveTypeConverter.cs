namespace Infragistics.WebUI.Shared
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Globalization;
	using System.Reflection;

	/// <summary>
	/// Attempts to convert values to PrimitiveType.
	/// </summary>
	public sealed class PrimitiveTypeConverter
		: TypeConverter
	{
		/// <summary>
		/// Returns a converted value.
		/// </summary>
		/// <param name="value">Value to convert.</param>
		/// <param name="destinationType">Type to convert the value to.</param>
		/// <param name="culture">CultureInfo to use for conversion.</param>
		public object ConvertValue(object value, Type destinationType, CultureInfo culture)
		{
			// The message is formatted from a resource, and the formatted text is passed where
			// ArgumentNullException expects the parameter name.
			if ( destinationType == null )
				throw new ArgumentNullException(String.Format(SR.GetString("LE_ArgumentNullException"), "destinationType"));

			if ( value == null )
				return null;

			Type sourceType = value.GetType();

			// if the source is already assignable to the destination, then we don't
			// need to do any conversion
			//
			if ( sourceType == destinationType || sourceType.IsSubclassOf(destinationType) )
				return value;

			// If we don't have a culture object use the ambient one
			if ( culture == null )
				culture = CultureInfo.CurrentCulture;

			// Try to convert:
			// 1. If the source is a base intrepreted type, and the dest. is one of our 
			//    target types, attempt the conversion.
			// 2. If the dest. has a TypeConverter for the source and dest., use that
			//    conversion.
			// 3. If the source has a TypeConverter to the dest., use that conversion
			//
			if ( value is IConvertible )
			{
				// Convert.ChangeType is used only for primitives, String and DateTime; other
				// IConvertible targets go to TypeConverters instead.
				if (	destinationType.IsPrimitive ||
					destinationType == typeof(String) ||
					destinationType == typeof(DateTime) )
				{
					return Convert.ChangeType(value, destinationType, culture);
				}
			}

			TypeConverter destConverter = TypeDescriptor.GetConverter(destinationType);
			// The destination type's converter is tried first, then the source's; if neither can
			// convert, the value comes back unchanged and no exception is thrown.
			if ( !destConverter.CanConvertFrom(sourceType ) )
			{
				TypeConverter sourceConverter = TypeDescriptor.GetConverter(sourceType);
				if ( sourceConverter.CanConvertTo(destinationType) )
				{
					return sourceConverter.ConvertTo(null, culture, value, destinationType);
				}
				else
				{
					return value;
				}
			}
			else
			{
				return destConverter.ConvertFrom(null, culture, value);
			}
		}

		/// <summary>
		/// Determines whether this converter can convert an <see cref="object"/> from one type to 
		/// another.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> object that provides a 
		/// format context.
		/// </param>
		/// <param name="sourceType">A <see cref="Type"/> object that represents the type you
		/// want to convert from.
		/// </param>
		/// <returns><b>true</b> if this converter can perform the conversion; otherwise,
		/// <b>false</b>.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if ( sourceType == typeof(string) )
			{
				return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}
		
		/// <summary>
		/// Determines whether this converter can convert the current value to the destination type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> object that provides a 
		/// format context.
		/// </param>
		/// <param name="destinationType">A <see cref="Type"/> object that represents the type you
		/// want to convert to.
		/// </param>
		/// <returns><b>true</b> if the current object can be converted to the destination type;
		/// otherwise, <b>false</b>.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if ( destinationType == typeof(string) )
			{
				return true;
			}
			else if ( destinationType == typeof(InstanceDescriptor) )
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> object that provides a 
		/// format context.</param>
		/// <param name="culture">A <see cref="CultureInfo"/> object. If null is passed, the current culture
		/// is assumed.</param>
		/// <param name="value">The <see cref="object"/> to convert.</param>
		/// <returns>An <see cref="object"/> that represents the converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Without a property context there is nothing to convert toward, so the value is
			// passed through.
			if ( context == null || context.Instance == null || context.PropertyDescriptor == null )
				return value;

			// Test for null or readonly before converting.
			object orginalValue = context.PropertyDescriptor.GetValue(context.Instance);
			// When the current property value is null its type cannot be known, so an empty string
			// keeps null and other values are passed through unconverted.
			if ( orginalValue == null )
			{
				if ( value == null )
					return value;
				if ( value is string )
				{
					if ( ((string)value).Length < 1 )
						return orginalValue;
					else
						return value;
				}
			}
			// A DBNull property takes only null or DBNull; any other input keeps DBNull.
			if ( orginalValue == DBNull.Value )
			{
				if ( value == null || value == DBNull.Value )
					return value;
				else
					return orginalValue;
			}
			// An empty string resets the property to its type's default, for example 0 for Int32
			// or false for Boolean; types not in that table get null.
			if ( value is string && ((string)value).Length < 1 )
				return new PrimitiveTypeDefault(orginalValue.GetType()).Value;

			object newValue;
			try
			{
				newValue = ConvertValue(value,
					orginalValue.GetType(),
					culture);
			}
			catch
			{
				// Any conversion failure keeps the old property value instead of throwing.
				newValue = orginalValue;
			}

			return newValue;
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> object that provides a 
		/// format context.</param>
		/// <param name="culture">A <see cref="CultureInfo"/> object. If null is passed, the current culture
		/// is assumed.</param>
		/// <param name="value">The <see cref="object"/> to convert.</param>
		/// <param name="destinationType">The Type to convert value to.</param>
		/// <returns>An <see cref="object"/> that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if ( destinationType == null )
				throw new ArgumentNullException(String.Format(SR.GetString("LE_ArgumentNullException"), "destinationType"));

			if ( destinationType == typeof(string) )
			{
				if ( value == null )
					return String.Empty;
				// Only DBNull reaches this check, since null has already returned an empty string
				// above.
				if ( value == null || value == DBNull.Value )
					return SR.GetString("DBNullLiteral");

				object rtnValue;
				try
				{
					rtnValue = ConvertValue(value,
						destinationType,
						culture);
				}
				catch
				{
					rtnValue = value.ToString();
				}
				return rtnValue;
			}
			else if ( destinationType == typeof(InstanceDescriptor) )
			{
				// Design-time code serialization writes the value as new string(char[]) built from
				// its ToString text.
				ConstructorInfo constructorInfo = typeof(string).GetConstructor(new Type[]{typeof(char[])});
				string instanceString = value.ToString();
				return new InstanceDescriptor(constructorInfo, new object[]{instanceString.ToCharArray()});
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
