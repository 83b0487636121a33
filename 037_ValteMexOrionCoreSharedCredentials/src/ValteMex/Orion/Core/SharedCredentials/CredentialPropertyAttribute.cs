using System;

namespace ValteMex.Orion.Core.SharedCredentials
{
    /// <summary>
    /// Marks a property of a <see cref="Credential"/> that <see cref="CredentialManager"/> stores.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CredentialPropertyAttribute : Attribute
    {
    }
}
