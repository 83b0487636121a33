using System;
using System.Xml.Linq;

namespace ValteMex.Orion.Web.Reporting
{
    static class Helpers
    {
        public static T AttributeAsEnum<T>(this XElement elt, string attrName)
            where T : new()
        {
            XAttribute attr = elt.Attribute(attrName);
            // A missing attribute gives default(T) for value types; for an enum that is the value
            // 0. Reference types get a new T instead.
            if (attr == null)
            {
                // If T is a value type, return its default, otherwise return a new T
                return (default(T) != null) ? default(T) : new T();
            }
            // Matching is case-insensitive; a value that is not a name or number of T makes
            // Enum.Parse throw.
            return (T)Enum.Parse(typeof(T), (string)attr, true);
        }
    }
}
