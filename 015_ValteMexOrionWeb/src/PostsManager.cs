/*
 * Downloads an XML post list from a URL and deserializes it into a PostItemList. The result is
 * cached per URL in a static dictionary. Every call still sends an HTTP request, optionally
 * through the configured proxy. The cached list is replaced only when the response's LastModified
 * is later than the one stored with it, so the cache saves parsing, not network traffic.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Net;
using System.IO;

namespace ValteMex.Orion.Web
{
    public static class PostsManager
    {
        #region Private members and constructor
        private static Dictionary<string, PostItemList> _cachedPosts;
        private static readonly object cacheLock = new object();
        private static bool proxyAvailable = false;
        /// <summary>
        /// This proxy is used only while ProxyAvailable is true. Setting the proxy details alone
        /// does not turn it on.
        /// </summary>
        private static WebProxy proxyInfo;

        private static Dictionary<string, PostItemList> CachedPosts
        {
            get
            {
                lock (cacheLock)
                {
                    if (_cachedPosts == null)
                        _cachedPosts = new Dictionary<string, PostItemList>();

                    return _cachedPosts;
                }
            }
        }
        #endregion

        public static void SetProxyInfo(string pAddress, int pPort, string pUser, string pPassword)
        {
            proxyInfo = new WebProxy(pAddress, pPort);
            proxyInfo.Credentials = new NetworkCredential(pUser, pPassword);
        }

        public static PostItemList GetPostItemsList(string url)
        {
            HttpWebRequest req = (HttpWebRequest) WebRequest.Create(url);

            if (ProxyAvailable && proxyInfo != null)
                req.Proxy = proxyInfo;

            PostItemList result;
            using (HttpWebResponse resp = (HttpWebResponse) req.GetResponse())
            {
                lock (cacheLock)
                {
                    // A missing entry or a newer LastModified loads a fresh list. If the
                    // timestamps are equal, the earlier parsed list is returned even when the
                    // content has changed.
                    if (!CachedPosts.ContainsKey(url) || CachedPosts[url].LastModified < resp.LastModified)
                        CachedPosts[url] = LoadPostItems(resp);
                    result = CachedPosts[url];
                }
            }

            return result;
        }

        private static PostItemList LoadPostItems(HttpWebResponse response)
        {
            XmlSerializer serializer = new XmlSerializer(typeof (PostItemList));

            Stream responseStream = response.GetResponseStream();
            PostItemList loaded;

            // DTDs are ignored and no resolver is set, so the XML reader does not fetch external
            // entities.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (StreamReader reader = new StreamReader(responseStream))
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                loaded = (PostItemList) serializer.Deserialize(xmlReader);
            }

            // The header timestamp is stamped onto the list, and GetPostItemsList compares against
            // it on the next call.
            loaded.LastModified = response.LastModified;

            return loaded;
        }

        public static bool ProxyAvailable
        {
            get { return proxyAvailable; }
            set { proxyAvailable = value; }
        }
    }
}
