/*
 * Holds shared constants: a not-managed marker of -1 and named ignored flags.
 */
namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	public static class Bindings
	{
		public const int NotManaged = -1;
		public const bool Ignored = true;
		public const bool NotIgnored = false;
	}
}
