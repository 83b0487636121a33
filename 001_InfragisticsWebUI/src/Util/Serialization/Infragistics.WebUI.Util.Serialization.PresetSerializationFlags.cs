namespace Infragistics.WebUI.Util.Serialization
{
	using System;

	/// <summary>
	/// An attribute that may be used on a class to indicate whether its properties should be affected when saving and/or loading presets.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
	public class PresetSerializationFlagsAttribute : Attribute
	{
		/// <summary>
		/// Flags is the whole identity of the attribute: Equals and GetHashCode compare only this
		/// value.
		/// </summary>
		internal PresetSerializationFlags Flags
		{
			get
			{
				return _Flags;
			}
		}

		// attribute's signature
		PresetSerializationFlags _Flags;		

		// built in ResetReadOnly
		static PresetSerializationFlagsAttribute _ResetReadOnly;

		// built in EncodeImages
		static PresetSerializationFlagsAttribute _EncodeImages;

		// built in ResetUnfilteredProperties
		static PresetSerializationFlagsAttribute _ResetUnfilteredProperties;

		// static constructor
		static PresetSerializationFlagsAttribute()
		{
			// create the built in ResetReadOnly
			PresetSerializationFlagsAttribute._ResetReadOnly = new PresetSerializationFlagsAttribute(PresetSerializationFlags.ResetReadOnlyProperties);

			// create the built in EncodeImages
			PresetSerializationFlagsAttribute._EncodeImages = new PresetSerializationFlagsAttribute(PresetSerializationFlags.EncodeImages);

			// create the built in ResetUnfilteredProperties
			PresetSerializationFlagsAttribute._ResetUnfilteredProperties = new PresetSerializationFlagsAttribute(PresetSerializationFlags.ResetUnfilteredProperties);
		}

		/// <summary>
		/// A read-only instance of a <see cref="PresetSerializationFlagsAttribute"/> with the <see cref="PresetSerializationFlags.ResetReadOnlyProperties"/> flag set.
		/// </summary>
		public static PresetSerializationFlagsAttribute ResetReadOnly
		{
			// The three built-in instances are created once in the static constructor and shared,
			// so callers can compare against them with Equals.
			get
			{
				return _ResetReadOnly; 
			}
		}

		/// <summary>
		/// A read-only instance of a <see cref="PresetSerializationFlagsAttribute"/> with the <see cref="PresetSerializationFlags.EncodeImages"/> flag set.
		/// </summary>
		public static PresetSerializationFlagsAttribute EncodeImages
		{
			get
			{
				return _EncodeImages; 
			}
		}

		/// <summary>
		/// A read-only instance of a <see cref="PresetSerializationFlagsAttribute"/> with the <see cref="PresetSerializationFlags.ResetUnfilteredProperties"/> flag set.
		/// </summary>
		public static PresetSerializationFlagsAttribute ResetUnfilteredProperties
		{
			get
			{
				return _ResetUnfilteredProperties; 
			}
		}

		/// <summary>
		/// Constructor for the PresetSerialization attribute
		/// </summary>
		/// <param name="flags">Specify the flags for this attribute specifying how this class will be affected by preset.</param>
		public PresetSerializationFlagsAttribute(PresetSerializationFlags flags)
		{
			_Flags = flags;
		}

		/// <summary>
		/// Provides a hashcode for this instance.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return this.Flags.GetHashCode();
		}

		/// <summary>
		/// Determines whether the specified object is the same as this instance
		/// </summary>
		/// <param name="obj">The object to compare.</param>
		/// <returns>true if the objects are equivalent</returns>
		public override bool Equals(object obj)
		{
			// Two separate instances with the same flags compare equal, which is what lets
			// AllowMultiple attributes be deduplicated by value.
			if ( obj == this )
				return true;

			PresetSerializationFlagsAttribute other = obj as PresetSerializationFlagsAttribute;

			return other != null && other.Flags == this.Flags;
		}
	}
}
