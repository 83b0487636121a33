// Stands in for the product's licence store, which is not on these machines. It always refuses:
// no feature is licensed and every element limit is 0. Nothing here makes or accepts a key.
namespace ValteMex.LicenseServer
{
    public static class LicenseStore
    {
        /// <summary>
        /// Whether the named feature ("Interfaces", ...) is licensed: always false.
        /// </summary>
        public static bool IsFeatureAllowed(string feature)
        {
            return false;
        }

        /// <summary>
        /// How many elements of the kind ("Nodes", "Interfaces", ...) the licence allows: always 0.
        /// </summary>
        public static int GetMaxElementCount(string elementName)
        {
            return 0;
        }
    }
}
