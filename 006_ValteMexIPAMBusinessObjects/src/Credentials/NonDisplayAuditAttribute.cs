namespace ValteMex.IPAM.BusinessObjects.Credentials
{
	using System;

	/// <summary>
    /// This attribute marks a property that should NOT be included within the disaplay representation,
    /// but should be auditable.
	/// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class NonDisplayAuditAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NonDisplayAuditAttribute"/> class.
        /// </summary>
        public NonDisplayAuditAttribute()
		{
		}
	}
}
