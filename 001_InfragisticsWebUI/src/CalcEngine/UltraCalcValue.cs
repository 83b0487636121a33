namespace Infragistics.WebUI.CalcEngine
{
	using System;
	using System.Resources;
	using System.Globalization;

	/// <summary>
	/// Class representing a cell error.
	/// </summary>
	/// <seealso cref="UltraCalcValue.ToErrorValue"/>
	public class UltraCalcErrorValue
	{
		UltraCalcErrorCode errorCode;
		string errorMessage;
		object errorValue;

		/// <summary>
		/// Constructor.
		/// </summary>
		public UltraCalcErrorValue( UltraCalcErrorCode code )
		{
			// Maps each code to its descriptive resource key. Unrecognised codes fall through to
			// the Unknown key instead of failing.
			string resName;
			switch ( code )
			{
				case UltraCalcErrorCode.Div:
					resName = "Error_UCErrorCode_Div";
					break;
				case UltraCalcErrorCode.NA:
					resName = "Error_UCErrorCode_NA";
					break;
				case UltraCalcErrorCode.Num:
					resName = "Error_UCErrorCode_Num";
					break;
				case UltraCalcErrorCode.Reference:
					resName = "Error_UCErrorCode_Reference";
					break;
				case UltraCalcErrorCode.Value:
					resName = "Error_UCErrorCode_Value";
					break;
				default:
					resName="Error_UCErrorCode_Unknown";
					break;
			}
			// The message is resolved at construction time, so it uses the culture in effect when
			// the error value is created.
			this.errorMessage = UCSR.GetString(resName);
			this.errorCode = code;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public UltraCalcErrorValue( UltraCalcErrorCode code, string message )
		{
			this.errorCode = code;
			this.errorMessage = message;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public UltraCalcErrorValue( UltraCalcErrorCode code, string message, object errorValue )
		{
			// errorValue usually holds the exception that caused the error, and RaiseException
			// rethrows it when it is an UltraCalcException.
			this.errorCode = code;
			this.errorMessage = message;
			this.errorValue = errorValue;
		}

		/// <summary>
		/// Error code for this error value.
		/// </summary>
		public UltraCalcErrorCode Code
		{
			get
			{ 
				return errorCode; 
			}
		}
		/// <summary>
		/// Description of this error.
		/// </summary>
		public string Message
		{
			get
			{ 
				return errorMessage; 
			}
		}
		/// <summary>
		/// Object associated with error value.
		/// </summary>
		public object ErrorValue
		{
			get
			{
				return errorValue;
			}
		}
		/// <summary>
		/// Description of error code.
		/// </summary>
		/// <returns>Description of the object.</returns>
		public override string ToString()
		{
			string resName;
			// Uses the Value_ resource keys (the short cell display text), unlike the constructor,
			// which uses the Error_ keys (the long description).
			switch ( this.errorCode )
			{
				case UltraCalcErrorCode.Div:
					resName = "Value_UCErrorCode_Div";
					break;
				case UltraCalcErrorCode.NA:
					resName = "Value_UCErrorCode_NA";
					break;
				case UltraCalcErrorCode.Num:
					resName = "Value_UCErrorCode_Num";
					break;
				case UltraCalcErrorCode.Reference:
					resName = "Value_UCErrorCode_Reference";
					break;
				case UltraCalcErrorCode.Value:
					resName = "Value_UCErrorCode_Value";
					break;
				default:
					resName = "Value_UCErrorCode_Unknown";
					break;
			}

			return UCSR.GetString( resName );
		}

		/// <summary>
		/// Throw either an <b>UltraCalcErrorException</b> or <b>UltraCalcException</b>, depending on whether there is a meaningful executfion exception associated with this error.
		/// </summary>
		/// <remarks>
		/// UltraCalcValue uses this method internally for all its ToXXXX() methods.
		/// This allows us to throw .NET framework exceptions.
		/// </remarks>
		public void RaiseException()
		{
			// Rethrowing the original UltraCalcException keeps its type and stack, so callers can
			// catch specific subclasses. Anything else is wrapped with this error value.
			if ( errorValue is UltraCalcException )
				throw (UltraCalcException)errorValue;

			throw new UltraCalcErrorException( this );
		}
	}

	/// <summary>
	/// Two flags governed by a spreadsheet that control recalc depth. UltraCalcValue objects belonging to a spreadsheet are passed as arguments into UltraCalcFormula member methods.
	/// UltraCalcFormula developers need to take those values into account when constructing formulae.
	/// </summary>
	public struct UltraCalcFormulaStates
	{
		/// <summary>
		/// Bit 0 is RecalcVisible and bit 1 is RecalcDeferred. The default struct value has both
		/// cleared.
		/// </summary>
		private int formulaStates;
		/// <summary>
		/// If true (the default), recalc all cells that depend on this argument, visible in the current ice grid.
		/// </summary>
		public bool RecalcVisible
		{
			get
			{ 
				return	( formulaStates & 1 ) != 0; 
			}
			set
			{ 
				if ( value )
					formulaStates |= 1;
				else
				    formulaStates &= ~ 1;
			}
		}
		/// <summary>
		/// If true, recalc all cells that depend on this argument, regardless of whether they are visible in the grid.
		/// </summary>
		public bool RecalcDeferred
		{
			get
			{ 
				return ( formulaStates & 2 ) != 0; 
			}
			set
			{ 
				if ( value )
					formulaStates |= 2;
				else
					formulaStates &= ( ~ 2 );
			}
		}

		/// <summary>
		/// Clears all flags.
		/// </summary>
		public void Reset () { formulaStates = 0; }
	}

	/// <summary>
	/// UltraCalcValue is a type safe object encapsulating any object that users add to an UltraCalcManager.
	/// It takes care of all type coercions and also encapsulates the concept of error values.
	/// An UltraCalcValue can hold an IUltraCalcReference, in which case coercion is performed on the underlying Value.
	/// The class UltraCalcReferenceError can be used to represent an error reference.
	/// UltraCalcValue can hold an UltraCalcErrorValue which represents an Excel cell error such as Div/0(!) etc.
	/// UltraCalcValue can also hold a null.
	/// Since UltraCalcValue also exposes all the coercion methods of the IConvertible interface, UltraCalcValue's may be used in IC# expressions.
	/// Users may want to create an UltraCalcValue to hold an active UltraCalcManager cell. 
	/// This is done by assigning an IUltraCalcReference of an active cell to the UltraCalcValue.
	/// </summary>
	/// <seealso cref="IUltraCalcReference"/>
	/// <seealso cref="UltraCalcErrorValue"/>
	public class UltraCalcValue : System.IComparable, System.IConvertible
	{
		object value;

		/// <summary>
		/// Initializing constructor.
		/// </summary>
		public UltraCalcValue( Object initialValue )
		{
			// An exception passed in is stored as the equivalent error value, never as the
			// exception itself, so formula results can carry errors as ordinary values.
			if ( initialValue is Exception )
				ExceptionHandler( (Exception)initialValue );
			else
				this.value = initialValue;
		}
		/// <summary>
		/// Default constructor.
		/// </summary>
		public UltraCalcValue() : this( null )
		{}

		#region IConvertible methods

		/// <summary>
		/// Converts this value to an <b>Int32</b>.
		/// </summary>
		public int ToInt()
		{
			return this.ToInt( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public int ToInt( System.IFormatProvider provider )
		{
			// Null, DBNull and empty strings count as zero before any conversion is attempted.
			if ( value is IConvertible )
			{
				if ( this.IsNull )
					return 0;
				// Floors before converting, so fractions round toward negative infinity: 2.7 gives
				// 2 and -2.7 gives -3, unlike ToInt32, which rounds.
				return  Convert.ToInt32 ( Math.Floor( ((IConvertible)value).ToDouble( provider ) ) );
			}
			else if ( value is IUltraCalcReference )
				return ((IUltraCalcReference)value).Value.ToInt( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(int).FullName );
		}

		private void ExceptionHandler( Exception e )
		{
			// Order matters: DivideByZeroException derives from ArithmeticException, so it must be
			// tested first to get Div rather than Num.
			if ( e is UltraCalcErrorException )
				value = ((UltraCalcErrorException)e).Value;
			else if ( e is System.DivideByZeroException )
				value = new UltraCalcErrorValue ( UltraCalcErrorCode.Div, e.Message, e );
			else if ( e is System.ArithmeticException )
				value = new UltraCalcErrorValue( UltraCalcErrorCode.Num, e.Message, e );
			else if ( e is System.InvalidCastException )
				value = new UltraCalcErrorValue( UltraCalcErrorCode.Num, e.Message, (object)e );
			else if ( e is System.FormatException   )
				value = new UltraCalcErrorValue( UltraCalcErrorCode.Value, e.Message, (object)e );
			else if ( e is UltraCalcValueException   )
				value = new UltraCalcErrorValue( UltraCalcErrorCode.Value, e.Message, (object)e );
			else if ( e is UltraCalcNumberException   )
				value = new UltraCalcErrorValue( UltraCalcErrorCode.Num, e.Message, (object)e );
			else
				value = new UltraCalcErrorValue( UltraCalcErrorCode.Value, e.Message, (object)e );
		}

		/// <summary>
		/// Converts this value to an <b>IUltraCalcReference</b>.
		/// </summary>
		public IUltraCalcReference ToReference()
		{
			// A UCReference wrapper is unwrapped to its inner reference before the general
			// IUltraCalcReference check.
			if ( value is UCReference )
				return ((UCReference)value).Reference;
			if ( value is IUltraCalcReference )
				return (IUltraCalcReference)value;
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			// Any other non-error content yields a reference-error object instead of throwing, so
			// callers always receive a reference.
			return new UltraCalcReferenceError
			( 
				Infragistics.WebUI.Shared.SR.GetString("Value_UCErrorCode_Reference"), 
				Infragistics.WebUI.Shared.SR.GetString("Error_InvalidReference"));
		}

		/// <summary>
		/// Converts this value to an <b>UltraCalcErrorValue</b>.
		/// </summary>
		public UltraCalcErrorValue ToErrorValue()
		{
			// References are followed recursively, so an error held by the referenced cell is
			// reported as this value's error.
			if ( value is IUltraCalcReference )
				return ((IUltraCalcReference)value).Value.ToErrorValue();
			else
				return value as UltraCalcErrorValue;
		}

		/// <summary>
		/// Returns a <b>String</b> representation.
		/// </summary>
		public override string ToString()
		{
			return this.ToString( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Used to test whether this UltraCalcValue holds an IUltraCalcReference.
		/// </summary>
		public bool IsReference
		{
			get
			{
				return value is IUltraCalcReference;
			}
		}

		/// <summary>
		/// Used to test whether this UltraCalcValue holds an UltraCalcErrorValue or throws UltraCalcErrorException or UltraCalcException.
		/// </summary>
		public bool IsError
		{
			get
			{
				if ( value is IUltraCalcReference )
					return ( (IUltraCalcReference)value ).Value.IsError;
				else
					return value is UltraCalcErrorValue;
			}
		}

		/// <summary>
		/// If <b>true</b>, value is either a DBNull, IsNull of the underlying reference's value or zero length string or null.
		/// </summary>
		public bool IsNull 
		{
			get
			{
				if ( value is IUltraCalcReference )
					return ( (IUltraCalcReference)value ).Value.IsNull;
				else
					return value == null || ( value is string && ( (string)value ).Length == 0 ) || value == System.DBNull.Value;
			}
		}

		/// <summary>
		/// If <b>true</b>, value is a DbNull or the underlying reference's IsNull is <b>true</b>.
		/// </summary>
		public bool IsDBNull
		{
			get
			{
				if ( value is IUltraCalcReference )
					return ( (IUltraCalcReference)value ).Value.IsDBNull;
				else
					return (System.DBNull.Value == value);
			}
		}
		/// <summary>
		/// If <b>true</b>, value is a state <b>string</b> value or the underlying reference's IsString is <b>true</b>.
		/// </summary>
		public bool IsString
		{
			get
			{
				if ( value is IUltraCalcReference )
					return ( (IUltraCalcReference)value ).Value.IsString;
				else
					return value is IConvertible && TypeCode.String == ((IConvertible)value).GetTypeCode();
			}
		}
		/// <summary>
		/// If <b>true</b>, value is a <b>Boolean</b> value or the underlying reference's IsBoolean is <b>true</b>.
		/// </summary>
		public bool IsBoolean
		{
			get
			{
				if ( value is IUltraCalcReference )
					return ( (IUltraCalcReference)value ).Value.IsBoolean;
				else
					return value is IConvertible && TypeCode.Boolean == ((IConvertible)value).GetTypeCode();
			}
		}
		/// <summary>
		/// The encapsulated object.
		/// </summary>
		public object Value
		{
			get
			{
				return value;
			}
		}

		/// <summary>
		/// Utility method to test the content of two UltraCalcValues.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static bool AreValuesEqual( UltraCalcValue x, UltraCalcValue y )
		{
			if ( x == null )
				return null == y;
			if ( y == null )
				return false; // we already know that x isn't null

			// Identical contents short-circuit. Otherwise values equal numerically, such as 1 and
			// 1.0d, are equal. Failing that, the invariant-culture text is compared.
			if ( Object.Equals ( x.value, y.value ) )
				return true;

			double xDbl, yDbl;
			if ( x.ToDouble( out xDbl ) && y.ToDouble( out yDbl ) )
			{
				return xDbl == yDbl;
			}
			return String.Equals(x.ToString(), y.ToString() );
		}

		#region Moved

		#region int IComparable.CompareTo(object otherValue)

		int IComparable.CompareTo(object otherValue)
		{
			// Throws InvalidCastException when otherValue is not an UltraCalcValue.
			return UltraCalcValue.CompareTo(this, (UltraCalcValue)otherValue);
		}

		#endregion // int IComparable.CompareTo(object otherValue)

		#region int CompareTo(UltraCalcValue otherValue)

		/// <summary>
		/// Used to compare to UltraCalcValues.
		/// </summary>
		/// <param name="otherValue"></param>
		/// <returns></returns>
		public int CompareTo( UltraCalcValue otherValue )
		{
			return CompareTo( this, otherValue );
		}

		#endregion // int CompareTo(UltraCalcValue otherValue)

		#region Private_GetUnderlyingValue

		private object GetUnderlyingValue()
		{
			IUltraCalcReference reference = this.value as IUltraCalcReference;
			if (reference != null)
			{
				// Follows chains of references down to the final stored object.
				return reference.Value.GetUnderlyingValue();
			}
			return this.value;
		}

		#endregion // Private_GetUnderlyingValue

		#region int CompareTo(UltraCalcValue leftOperand, UltraCalcValue rightOperand)

		/// <summary>
		/// Static version of <b>CompareTo</b>.
		/// </summary>
		public static int CompareTo( UltraCalcValue leftOperand, UltraCalcValue rightOperand )
		{
			// Null operands sort before non-null ones. Two nulls, or the same instance, compare
			// equal.
			if ( leftOperand == rightOperand )
				return 0;
			if ( leftOperand == null )
				return -1;
			if ( rightOperand == null )
				return +1;

			double leftDbl, rightDbl;
			// Numbers, blanks and numeric strings compare numerically, so "10" sorts after "9".
			if ( leftOperand.ToDouble( out leftDbl ) && rightOperand.ToDouble( out rightDbl ) )
			{
				if( leftDbl < rightDbl )
					return -1;
				if( leftDbl > rightDbl )
					return 1;
				return 0;
			}

			// We are going to have to resort to comparing strings.
			// However, in the case where the underlying objects are both the same IComparable type, we will try to use IComparables first.
			object leftValue = leftOperand.GetUnderlyingValue();
			object rightValue = rightOperand.GetUnderlyingValue();

			// Same-type IComparable values, such as two DateTimes that fail the double conversion,
			// use their own ordering before falling back to text.
			if (leftValue != null &&
				rightValue != null &&
				leftValue.GetType() == rightValue.GetType())
			{
				IComparable compareTo = leftValue as IComparable;
				if (compareTo != null)
				{
					return compareTo.CompareTo(rightValue);
				}

			}

			string leftString = leftOperand.ToString();
			string rightString = rightOperand.ToString();

			// Last resort is a culture-sensitive compare of the invariant-culture string forms.
			return string.Compare(leftString, rightString);
		}

		#endregion // int CompareTo(UltraCalcValue leftOperand, UltraCalcValue rightOperand)

		#region bool IsSameValue ( UltraCalcValue otherValue )

		/// <summary>
		/// Used to compare the contents of two UltraCalcValues. Comparison "Equal" is different from comparison "LT".
		/// </summary>
		/// <param name="otherValue"></param>
		/// <returns></returns>
		public bool IsSameValue( UltraCalcValue otherValue )
		{
			return AreValuesEqual( this, otherValue );
		}

		#endregion // bool IsSameValue ( UltraCalcValue otherValue )

		#endregion // Moved

		#region IceMessageText
		private string iceMessageText;
		string IceMessageText
		{
			get
			{
				// Cached on first use. The message describes the held type at that moment, and the
				// caller appends the target type name.
				if ( this.iceMessageText == null )
					this.iceMessageText = Infragistics.WebUI.Shared.SR.GetString( "Error_InvalidCastInConversion", this.IsNull ? "(null)" : value.GetType().FullName );
				return this.iceMessageText;
			}
		} 
		#endregion //IceMessageText

		#region IConvertible Members

		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			if ( value is IConvertible )
			{
				// Blank values convert to zero instead of throwing.
				if ( this.IsNull )
					return 0u ;
				return ((IConvertible)value).ToUInt64( provider );
			}
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToUInt64( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(ulong).FullName );
		}

		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			// No blank check here, so an empty string or DBNull throws rather than giving zero.
			if ( value is IConvertible )
				return ((IConvertible)value).ToSByte( provider );
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToSByte( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(sbyte).FullName );
		}

		/// <summary>
		/// Converts this value to a <b>Double</b>.
		/// </summary>
		public  double ToDouble()
		{
			return this.ToDouble( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		/// <param name="provider"></param>
		/// <returns></returns>
		public double ToDouble(IFormatProvider provider)
		{
			if ( value is IConvertible )
			{
				if ( this.IsNull )
					return 0d;
				return ((IConvertible)value).ToDouble( provider );
			}
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToDouble( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(double).FullName );
		}

		#region TryToDouble

		/// <summary>
		/// Tries to convert to a double without throwing exceptions.
		/// </summary>
		/// <param name="result"></param>
		/// <returns></returns>
		public bool ToDouble(out double result)
		{
			// Blank converts to 0 and counts as success.
			if ( this.IsNull )
			{
				result = 0d;
				return true;
			}

			string asString = this.value as string;
			if ( asString != null ) // if this is a string, then we don't allow implicit conversion, even if the string is completely comprised of numeric digits.
			{
				// Strings are parsed with invariant culture and limited styles, so "1,234.5" gives
				// 1234.5, while currency or hex text fails and returns false instead of throwing.
				return double.TryParse(asString, 
					NumberStyles.AllowLeadingWhite |		// white space at the beginning - this is a style property
					NumberStyles.AllowTrailingWhite	|		// white space at the end - this is a style property
					NumberStyles.AllowLeadingSign |			// sign before number - this is a style property
					NumberStyles.AllowDecimalPoint	|		// decimal point - this is a style property
					NumberStyles.AllowThousands	|			// use the proper decimal separators - this is a style property
					NumberStyles.AllowExponent,			// exponential (XeXX) - this is a style property
					CultureInfo.InvariantCulture,			// this has to be invariant culture, since it should coerce date the same. else it uses the default thread locale
					out result);
			}

			try
			{
				if ( this.value is IConvertible )
				{
					// Conversion failures from non-string IConvertibles, such as DateTime, land in
					// the catch and report false.
					result =  ((IConvertible)this.value).ToDouble( CultureInfo.InvariantCulture );
					return true;
				}
				else if ( this.value is IUltraCalcReference )
					return ((IUltraCalcReference)value).Value.ToDouble( out result );

				result = 0;
				return false;
			}
			catch(System.Exception)
			{
				result = 0;
				return false;
			}
		}

		#endregion //TryToDouble

		/// <summary>
		/// Converts this value to a <b>DateTime</b>.
		/// </summary>
		public System.DateTime ToDateTime()
		{
			return this.ToDateTime( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public System.DateTime ToDateTime(IFormatProvider provider)
		{
			// Here we are handling case when the value is Int64,
			// which we want to convert to DateTime
			if ( value is Int64)
			{
				try
				{
					// An Int64 is read as DateTime ticks. Out-of-range values are rethrown as
					// InvalidCastException so ExceptionHandler maps them to Num.
					return new DateTime( (Int64)value );
				}
				catch (System.ArgumentOutOfRangeException e)
				{
					if ( ( (Int64)value ) < DateTime.MinValue.Ticks )
						throw new System.InvalidCastException(
							Infragistics.WebUI.Shared.SR.GetString("Error_CannotConvertNegativeTicks", (Int64)value),
							e );
					else if ( ((Int64)value) > DateTime.MaxValue.Ticks )
						throw new System.InvalidCastException(
							Infragistics.WebUI.Shared.SR.GetString("Error_CannotConvertInt64ToDateTime", (Int64)value),
							e );
				}
			}
			// Other IConvertibles use the framework conversion. An Int64 inside the tick range
			// never reaches this point.
			if ( value is IConvertible )
				return ((IConvertible)value).ToDateTime( provider );
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToDateTime( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(System.DateTime).FullName );
		}

		/// <summary>
		/// Converts this value to a <b>Single</b>.
		/// </summary>
		public float ToSingle()
		{
			return this.ToSingle( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public float ToSingle(IFormatProvider provider)
		{
			if ( value is IConvertible )
			{
				if ( this.IsNull )
					return 0f;
				return ((IConvertible)value).ToSingle( provider );
			}
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToSingle( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(float).FullName );
		}

		/// <summary>
		/// Converts this value to a <b>Boolean</b>.
		/// </summary>
		public bool ToBoolean()
		{
			return this.ToBoolean( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// <para class="note">
		/// Note: This is what standard cast operators use because the Framework's IConvertible.ToBoolean seems to have a bug.
		/// Specifically, if the value is numeric it should convert zero to false and non-zero to true  which it doesn't.
		/// NOT only that but in some cases, when the non-zero value is too big it throws an exception - which makes absolutely no sense at all!!!
		/// We have to figure out if by ourselves.
		/// </para>
		/// </summary>
		public bool ToBoolean(IFormatProvider provider)
		{
			if ( value is IConvertible )
			{
				if ( this.IsNull )
					return false;
				// if we have the Excel semantics, when ToBoolean is called on numeric type, we test for zero and non-zero values and return corresponding true|false
				else if (! this.IsString && 
						 ! this.IsError && 
						 ! this.IsBoolean)
				{
					Double dAsDouble = ((IConvertible)value).ToDouble(provider);
					if ( dAsDouble == 0 )
						return false;
					else
						return true;
				}
				else
					return ((IConvertible)value).ToBoolean( provider );
			}
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToBoolean( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(bool).FullName );
		}
		/// <summary>
		/// Converts this value to an <b>Int32</b>.
		/// </summary>
		public int ToInt32()
		{
			return this.ToInt32( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public int ToInt32(IFormatProvider provider)
		{
			if ( value is IConvertible )
			{
				if ( this.IsNull )
					return 0;
				return ((IConvertible)value).ToInt32( provider );
			}
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToInt32( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(int).FullName );
		}

		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			if ( value is IConvertible )
			{
				if ( this.IsNull )
					return 0;
				return ((IConvertible)value).ToUInt16( provider );
			}
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToUInt16( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(ushort).FullName );
		}


		/// <summary>
		/// Converts this value to an <b>Int16</b>.
		/// </summary>
		public short ToInt16()
		{
			return this.ToInt16( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public short ToInt16(IFormatProvider provider)
		{
			if ( value is IConvertible )
			{
				if ( this.IsNull )
					return 0;
				return ((IConvertible)value).ToInt16( provider );
			}
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToInt16( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(short).FullName );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public string ToString(IFormatProvider provider)
		{
			// Strings, numbers and dates use the provider's format. Errors show their short code
			// text, and null gives an empty string.
			if ( value is IConvertible )
				return ((IConvertible)value).ToString( provider );
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToString( provider );
			else if ( value is UltraCalcErrorValue )
				return ((UltraCalcErrorValue)value).ToString();
			else if ( value is UltraCalcErrorException )
				return ((UltraCalcErrorException)value).ToString();
			if ( value == null )
				return "";
			return value.ToString();
		}


		/// <summary>
		/// Converts this value to a <b>Byte</b>.
		/// </summary>
		public byte ToByte()
		{
			return this.ToByte( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public byte ToByte(IFormatProvider provider)
		{
			if ( value is IConvertible )
				return ((IConvertible)value).ToByte( provider );
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToByte( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(byte).FullName );
		}


		/// <summary>
		/// Converts this value to a <b>Char</b>.
		/// </summary>
		public char ToChar()
		{
			return this.ToChar( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public char ToChar(IFormatProvider provider)
		{
			if ( value is IConvertible )
				return ((IConvertible)value).ToChar( provider );
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToChar( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(char).FullName );
		}

		/// <summary>
		/// Converts this value to an <b>Int64</b>.
		/// </summary>
		public long ToInt64()
		{
			return this.ToInt64( System.Globalization.CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public long ToInt64(IFormatProvider provider)
		{
			// DateTime converts to ticks, mirroring ToDateTime's treatment of Int64, so a round
			// trip keeps the value.
			if ( value is DateTime )
				return ((DateTime)value).Ticks;
			if ( value is IConvertible )
			{
				if ( this.IsNull )
					return 0;
				return ((IConvertible)value).ToInt64( provider );
			}
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToInt64( provider );
			else if ( value is UltraCalcErrorValue )
			{
				((UltraCalcErrorValue)value).RaiseException();
			}
			throw new System.InvalidCastException( this.IceMessageText + typeof(long).FullName );
		}

		/// <summary>
		/// Returns a <b>TypeCode</b> for this value.
		/// </summary>
		public TypeCode GetTypeCode()
		{
			// Null reports Empty, and non-convertible contents such as references or errors report
			// Object.
			if ( value == null )
				return TypeCode.Empty;
			if ( !(value is IConvertible) )
				return TypeCode.Object;
			else
				return ((IConvertible)value).GetTypeCode();
		}

		/// <summary>
		/// Converts this value to a <b>Decimal</b>.
		/// </summary>
		public decimal ToDecimal()
		{
			return this.ToDecimal( System.Globalization.CultureInfo.InvariantCulture );
		}
		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public decimal ToDecimal(IFormatProvider provider)
		{
			if ( value is IConvertible )
			{
				if ( this.IsNull )
					return 0;
				return ((IConvertible)value).ToDecimal( provider );
			}
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToDecimal( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(decimal).FullName );
		}

		/// <summary>
		/// Converts this value to the specified type.
		/// </summary>
		public object ToType(Type conversionType, IFormatProvider provider)
		{
			if ( conversionType == null )
				throw new System.ArgumentNullException( "conversionType" );
			if ( provider == null )
				throw new System.ArgumentNullException( "provider" );
			if ( value is IConvertible )
				return ((IConvertible)value).ToType( conversionType, provider );
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToType( conversionType, provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + conversionType.FullName );
		}

		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			if ( value is IConvertible )
			{
				if ( this.IsNull )
					return 0;
				return ((IConvertible)value).ToUInt32( provider );
			}
			else if ( value is IUltraCalcReference )
				return ((IConvertible)((IUltraCalcReference)value).Value).ToUInt32( provider );
			else if ( value is UltraCalcErrorValue )
				((UltraCalcErrorValue)value).RaiseException();
			throw new System.InvalidCastException( this.IceMessageText + typeof(uint).FullName );
		}

		#endregion // IConvertible Members

		#endregion // IConvertible methods
	}

	/// <summary>
	/// UltraCalc notifies you of "reference" events with this argument.
	/// </summary>
	public class UltraCalcReferenceEventArgs : EventArgs
	{
		IUltraCalcReference reference;
		/// <summary>
		/// Constructor.
		/// </summary>
		public UltraCalcReferenceEventArgs( IUltraCalcReference reference )
		{
			this.reference = reference;
		}
		/// <summary>
		/// The reference for which this event is generated.
		/// </summary>
		public IUltraCalcReference Reference
		{
			get
			{
				return reference;
			}
		}
	}
}
