using System;

namespace ValteMex.Orion.Core.Common.i18n
{
    /// <summary>
    /// A file could not be read after its tokens were replaced.
    /// </summary>
    [Serializable]
    public class TokenSubstException : Exception
    {
        public TokenSubstException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
