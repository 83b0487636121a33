namespace ValteMex.Orion.Core.SharedCredentials
{
    public interface ICredentialMatch
    {
        /// <summary>
        /// True when the other credential holds the same secrets as this one.
        /// </summary>
        bool Match(Credential otherCredential);
    }
}
