using System;

namespace ValteMex.JobEngine
{
	/// <summary>
	/// Attribute that is used to specify external License Validator that will be called for additional license check
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, Inherited=false)]
	public sealed class LicenseValidatorTypeAttribute : Attribute
	{
		/// <summary>
		/// Limited to assemblies, and without AllowMultiple an assembly carries at most one
		/// validator type.
		/// </summary>
		private string typeName = string.Empty;

		/// <summary>
		/// Creates instance of given attribute type. TypeName is represented by the argument.
		/// </summary>
		/// <param name="typeName">AssemblyQualifiedName of external License Validator</param>
		public LicenseValidatorTypeAttribute(string typeName)
		{
			// Only the constructor rejects null; an empty name is accepted.
			if(typeName == null)
			{
				throw new ArgumentNullException("typeName");
			}
			this.typeName = typeName;
		}

		/// <summary>
		/// Gets and sets the assembly qualified name of External License Validator
		/// </summary>
		public string TypeName
		{
			get{ return typeName;}
			set{ typeName = value; }
		}
	}
}
