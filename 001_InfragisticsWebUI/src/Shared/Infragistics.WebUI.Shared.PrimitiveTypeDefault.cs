namespace Infragistics.WebUI.Shared
{
	using System;
	using System.Collections;
	using System.ComponentModel.Design.Serialization;

	/// <summary>
	/// Stores a default value for a primitive type.
	/// </summary>
	public struct PrimitiveTypeDefault
	{
		#region Member Variables

		private object	mValue;
		private Type	mType;

		private static Hashtable	gHash;

		#endregion //Member Variables

		/// <summary>
		/// Static constructor to test a default value dictionary.
		/// </summary>
		static PrimitiveTypeDefault()
		{
			// Char defaults to 'a', not '\0', so an empty string set on a char property gives 'a'.
			if ( gHash == null )
			{
				gHash = new Hashtable();
				gHash.Add(typeof(System.DBNull), DBNull.Value);
				gHash.Add(typeof(System.Int16), (short)0);
				gHash.Add(typeof(System.Int32), (int)0);
				gHash.Add(typeof(System.Int64), (long)0);
				gHash.Add(typeof(System.UInt16), (ushort)0);
				gHash.Add(typeof(System.UInt32), (uint)0);
				gHash.Add(typeof(System.UInt64), (ulong)0);
				gHash.Add(typeof(System.Boolean), false);
				gHash.Add(typeof(System.Byte), (byte)0 );
				gHash.Add(typeof(System.SByte), (sbyte)0 );
				gHash.Add(typeof(System.Char), 'a' );
				gHash.Add(typeof(System.Decimal), 0M );
				gHash.Add(typeof(System.Double), 0.0 );
				gHash.Add(typeof(System.Single), 0.0F );
				gHash.Add(typeof(System.String), String.Empty);
			}
		}

		/// <summary>
		/// Creates a new PrimitiveTypeDefault
		/// </summary>
		/// <param name="type">Type to get default for.</param>
		public PrimitiveTypeDefault(Type type)
		{
			// Types not in the table, such as DateTime or enums, give a null Value while Type
			// still holds the type.
			this.mValue = gHash[type];
			this.mType = type;
		}

		/// <summary>
		/// (read-only) Gets the default value for a specified Type.
		/// </summary>
		public object Value
		{
			get { return this.mValue; }
		}

		/// <summary>
		/// (read-only) Gets the Type of the default value.
		/// </summary>
		public Type Type
		{
			get { return this.mType; }
		}

		/// <summary>
		/// Overidden.  Compares two instances of PrimitiveTypeDefault. Two are considered
		/// equal if they reference the same Type since default values are a function
		/// of type anyway.
		/// </summary>
		/// <param name="obj">object to compare.</param>
		/// <returns>true if two instances are equal.</returns>
		public override bool Equals(object obj)
		{
			// Equality and hash depend only on Type, since Value is fixed for each type.
			if ( obj is PrimitiveTypeDefault )
				return ((PrimitiveTypeDefault)obj).Type == this.Type;
			return false;
		}

		/// <summary>
		/// Provides a hashcode for this instance.
		/// </summary>
		public override int GetHashCode()
		{
			if ( this.mType != null )
				return this.mType.GetHashCode();
			return 0;
		}
	}
}
