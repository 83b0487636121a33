/*
 * Exposes named strings from the embedded ValteMex.NPM.Strings.Resources table. Each property
 * looks up its own name through one shared ResourceManager, using the Culture set on the class.
 */
using System.Globalization;
using System.Resources;

namespace ValteMex.NPM.Strings
{
    /// <summary>
    /// The NPM texts, from the embedded Resources.resx.
    /// </summary>
    public static class Resources
    {
        private static readonly ResourceManager _resourceManager = new ResourceManager("ValteMex.NPM.Strings.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Null means the current UI culture; because the property is static, setting it affects
        /// every later lookup.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        private static string Get(string name)
        {
            // ResourceManager returns null when the name is absent for the culture and its
            // fallbacks.
            return _resourceManager.GetString(name, Culture);
        }

        public static string NPMLIBCODE_VB0_12 { get { return Get("NPMLIBCODE_VB0_12"); } }
        public static string NPMLIBCODE_VB0_13 { get { return Get("NPMLIBCODE_VB0_13"); } }
        public static string NPMLIBCODE_VB0_14 { get { return Get("NPMLIBCODE_VB0_14"); } }
        public static string NPMLIBCODE_VB0_15 { get { return Get("NPMLIBCODE_VB0_15"); } }
        public static string NPMLIBCODE_VB0_17 { get { return Get("NPMLIBCODE_VB0_17"); } }
        public static string NPMLIBCODE_TM0_19 { get { return Get("NPMLIBCODE_TM0_19"); } }
        public static string NPMLIBCODE_TM0_20 { get { return Get("NPMLIBCODE_TM0_20"); } }
        public static string NPMLIBCODE_TM0_21 { get { return Get("NPMLIBCODE_TM0_21"); } }
        public static string NPMLIBCODE_ZB0_11 { get { return Get("NPMLIBCODE_ZB0_11"); } }
        public static string NPMLIBCODE_ZB0_12 { get { return Get("NPMLIBCODE_ZB0_12"); } }
    }
}
