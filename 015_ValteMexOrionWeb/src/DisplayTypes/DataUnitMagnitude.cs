/*
 * Unit magnitudes from NoMagnitude at zero up to Peta at five.
 */
using System.Web;

namespace ValteMex.Orion.Web.DisplayTypes
{
	public enum DataUnitMagnitude
	{
        NoMagnitude = 0,
        Kilo,
        Mega,
        Giga,
        Tera,
        Peta
	}
}
