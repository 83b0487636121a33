/*
 * A PropertyInfo list filled from the given sequence once, at construction.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Web
{
    public class PropertyInfoCollection : List<PropertyInfo>
    {
        public PropertyInfoCollection(IEnumerable<PropertyInfo> properties)
            : base(properties)
        {
        }
    }
}
