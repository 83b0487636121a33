/*
 * Flag helpers for enums that unbox both the receiver and the argument to int, so they work only
 * with int-backed enums or plain int values. Has and Is turn a failed cast into false, while Add
 * and Remove wrap it in an ArgumentException naming T.
 */
using System;

namespace Valtemex.IPAM.Common.CommonExt
{
    public static class EnumerationEx
    {
        public static bool Has<T>(this Enum type, T value)
        {
            try
            {
                // True when every bit of value is also set in type: 0b0110 checked against 0b0010
                // matches, and a value of 0 always matches.
                return (((int)(object)type & (int)(object)value) == (int)(object)value);
            }
            catch
            {
                return false;
            }
        }

        public static bool Is<T>(this Enum type, T value)
        {
            try
            {
                return (int)(object)type == (int)(object)value;
            }
            catch
            {
                return false;
            }
        }

        public static T Add<T>(this Enum type, T value)
        {
            try
            {
                return (T)(object)((int)(object)type | (int)(object)value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(
                    string.Format("Could not append value from enumerated type '{0}'.",
                        typeof(T).Name), ex);
            }
        }

        public static T Remove<T>(this Enum type, T value)
        {
            try
            {
                // Clears the bits of value and casts back to T, so 0b0111 less 0b0010 gives
                // 0b0101.
                return (T)(object)((int)(object)type & ~(int)(object)value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(
                    string.Format("Could not remove value from enumerated type '{0}'.",
                        typeof(T).Name), ex);
            }
        }
    }
}
