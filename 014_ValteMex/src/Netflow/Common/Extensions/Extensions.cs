/*
 * Adds a Description() call to every enum value. It returns the text of the value's
 * DescriptionAttribute, or the value's own name when its field has none.
 */
using System;


namespace Valtemex.NetFlow.Common.Extensions
{
    public static class Extensions
    {
        public static string Description(this Enum e)
        {
            // The field is looked up by name, so this relies on e.ToString() yielding one declared
            // member name. Inherited attributes are not searched, and only the first attribute
            // found is used.
            System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])e.GetType().GetField(e.ToString()).
                           GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            if (attributes.Length <= 0)
                return e.ToString();
            return attributes[0].Description;
        }
    }
}
