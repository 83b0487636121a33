namespace ValteMex.IPAM.BusinessObjects.Credentials
{
	using System;

	/// <summary>
	/// This attribute simply marks a property (or field) that should be auditable.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
	public sealed class AuditableAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AuditableAttribute"/> class.
		/// </summary>
		public AuditableAttribute()
		{
		}
	}
}
