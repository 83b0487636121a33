/*
 * Exception that carries the rejected filter text next to its message; SqlFilterChecker throws it
 * through the (message, filter) constructor, and callers can read the text back from Filter.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ValteMex.Orion.Web
{
    [Serializable]
    public class MaliciousFilterException : Exception
    {
        private string _filter;

        public MaliciousFilterException() { }

        public MaliciousFilterException(string message) : base(message) { }
        public MaliciousFilterException(string message, Exception inner) : base(message, inner) { }

        protected MaliciousFilterException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        { }

        public MaliciousFilterException(string message, string filter)
            : base(message)
        {
            this._filter = filter;
        }

        public string Filter { get { return _filter; } set { _filter = value; } }
    }
}
