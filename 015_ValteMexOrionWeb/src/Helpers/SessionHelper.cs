using System.Web;

namespace ValteMex.Orion.Web.Helpers
{
    /// <summary>
    /// Typed access to the current web session.
    /// </summary>
    public static class SessionHelper
    {
        public static T GetSession<T>(string key) where T : class
        {
            return HttpContext.Current.Session[key] as T;
        }

        public static void SetSession(string key, object value)
        {
            HttpContext.Current.Session[key] = value;
        }

        public static string GetSessionString(string key)
        {
            return GetSession<string>(key);
        }

        /// <summary>
        /// The value stored under the key; the type's default when there is none.
        /// </summary>
        public static T GetSessionValue<T>(string key) where T : struct
        {
            object value = HttpContext.Current.Session[key];
            return value is T ? (T)value : default(T);
        }
    }
}
