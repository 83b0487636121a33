using System;
using ValteMex.Internationalization.Exceptions;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// A net object id that the factory cannot make an object of.
    /// </summary>
    [Serializable]
    public class NetObjectFactoryException : LocalizedExceptionBase
    {
        public NetObjectFactoryException(Func<string> localizedMessage)
            : base(localizedMessage)
        {
        }
    }
}
