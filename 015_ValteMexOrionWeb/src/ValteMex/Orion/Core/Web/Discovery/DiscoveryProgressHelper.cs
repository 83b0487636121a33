/*
 * Keeps the discovery profile ID and engine ID in the current session under fixed keys, so that
 * later requests in the same session can read them back. Reading either value before it has been
 * set throws ArgumentException.
 */
using System;

namespace ValteMex.Orion.Core.Web.Discovery
{
    public static class DiscoveryProgressHelper
    {
        public const string DiscoveryProfileIDSessionKey = "DiscoveryProfileIDSessionKey";
        public const string DiscoveryEngineIDSessionKey = "DiscoveryEngineIDSessionKey";

        public static int ProfileID
        {
            get
            {
                if (Session[DiscoveryProfileIDSessionKey] == null)
                    throw new ArgumentException("ProfileID has not been set in the session");
                // The session stores objects, so this unboxing cast needs the stored value to be
                // an int.
                return (int)Session[DiscoveryProfileIDSessionKey];
            }
            set
            {
                Session[DiscoveryProfileIDSessionKey] = value;
            }
        }

        public static int EngineID
        {
            get
            {
                if (Session[DiscoveryEngineIDSessionKey] == null)
                    throw new ArgumentException("EngineID has not been set in the session");
                return (int)Session[DiscoveryEngineIDSessionKey];

            }
            set
            {
                Session[DiscoveryEngineIDSessionKey] = value;
            }
        }

        /// <summary>
        /// Reads HttpContext.Current on each access, so every call uses the session of the request
        /// running at the time.
        /// </summary>
        private static System.Web.SessionState.HttpSessionState Session { get { return System.Web.HttpContext.Current.Session; } }
    }
}
