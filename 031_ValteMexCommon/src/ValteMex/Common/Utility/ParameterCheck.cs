/*
 * Guard methods that throw the argument exceptions, naming the parameter that failed.
 */
using System;

namespace ValteMex.Common.Utility
{
    /// <summary>
    /// Argument checks that throw the usual argument exceptions.
    /// </summary>
    public static class ParameterCheck
    {
        public static void IsNotNull(object value, string parameterName, string message)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName, message);
        }

        public static void IsNonEmptyString(string value, string parameterName)
        {
            // Null is checked first, so a null string gives ArgumentNullException and only an
            // empty one gives ArgumentException; whitespace passes.
            if (value == null)
                throw new ArgumentNullException(parameterName);
            if (value.Length == 0)
                throw new ArgumentException("The string must not be empty.", parameterName);
        }
    }
}
