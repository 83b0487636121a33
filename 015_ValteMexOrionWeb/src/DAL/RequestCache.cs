using System.Collections;
using System.Web;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// Keeps values for the length of one web request (in HttpContext.Items), so that each is
    /// loaded once per request. Outside a request nothing is kept and every Get loads.
    /// </summary>
    public static class RequestCache
    {
        public delegate T Getter<T>();

        private const string KeyPrefix = "RequestCache:";

        public static T Get<T>(string key, Getter<T> getter)
        {
            IDictionary items = Items;
            if (items == null)
                return getter();
            object value = items[KeyPrefix + key];
            if (value == null && !items.Contains(KeyPrefix + key))
            {
                value = getter();
                items[KeyPrefix + key] = value;
            }
            return (T)value;
        }

        public static void Forget(string key)
        {
            IDictionary items = Items;
            if (items != null)
                items.Remove(KeyPrefix + key);
        }

        private static IDictionary Items
        {
            get { return HttpContext.Current == null ? null : HttpContext.Current.Items; }
        }
    }
}
