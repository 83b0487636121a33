/*
 * A ViewInfo list filled from the given sequence at construction.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Web
{
    public class ViewInfoCollection : List<ViewInfo>
    {
        public ViewInfoCollection(IEnumerable<ViewInfo> views)
            : base(views)
        {
        }
    }
}
