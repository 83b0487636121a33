/*
 * Attribute with one flag, IsSecureMethod, taken from its constructor argument and settable
 * afterward.
 */
using System;

namespace ValteMex.Orion.Web
{
    public class WSAsyncExecuteMethodAttribute : Attribute
    {
        public WSAsyncExecuteMethodAttribute(bool secure)
        {
            this.IsSecureMethod = secure;
        }

        public bool IsSecureMethod { get; set; }
    }
}
