using System;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// A parameter has a value the callee does not handle.
    /// </summary>
    [Serializable]
    public class InvalidParamaterValueException : Exception
    {
        public InvalidParamaterValueException(string message)
            : base(message)
        {
        }
    }
}
