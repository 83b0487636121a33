/*
 * Gives this assembly's code access to its embedded string resources through a shared
 * ResourceManager.
 */
using System.Resources;
namespace ValteMex.Dravonix.Core.Strings
{
	internal partial class Resources
	{
		private static ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// The manager is built on first read and then reused.
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new ResourceManager("ValteMex.Dravonix.Core.Strings.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}
	}
}
