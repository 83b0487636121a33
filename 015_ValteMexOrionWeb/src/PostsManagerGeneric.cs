/*
 * Downloads a URL and deserializes the XML response body into an instance of T, optionally through
 * a web proxy. The proxy settings are static and shared by every caller using the same T. GetUrl
 * uses the proxy only after ProxyAvailable is set true and SetProxyInfo has supplied an address,
 * so both steps are needed before requests go through it.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Net;

namespace ValteMex.Orion.Web
{
    public static class PostsManagerGeneric<T> where T : class
    {
        /// <summary>
        /// Off by default, so requests go direct until this is switched on.
        /// </summary>
        private static bool proxyAvailable = false;
        private static System.Net.WebProxy proxyInfo;

        public static void SetProxyInfo(string pAddress, int pPort, string pUser, string pPassword)
        {
            proxyInfo = new WebProxy(pAddress, pPort);
            proxyInfo.Credentials = new System.Net.NetworkCredential(pUser, pPassword);
        }

        public static HttpWebResponse GetUrl(string url)
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            if (proxyAvailable && proxyInfo != null)
            {
                webRequest.Proxy = proxyInfo;
            }
            // The caller owns the returned response and must dispose it, as GetPostItemsList does
            // with using.
            return (HttpWebResponse)webRequest.GetResponse();
        }

        public static T GetPostItemsList(string url)
        {
            using (HttpWebResponse response = GetUrl(url))
            {
                return LoadPostItems(response);
            }
        }

        private static T LoadPostItems(HttpWebResponse response)
        {
            T lList;
            XmlSerializer lSerial = new XmlSerializer(typeof(T));
            Stream rStream = response.GetResponseStream();
            // While the body is read, DTDs are skipped and no external resources are resolved.
            XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (StreamReader lReader = new StreamReader(rStream))
            using (XmlReader xmlReader = XmlReader.Create(lReader, readerSettings))
            {
                lList = (T)lSerial.Deserialize(xmlReader);
            }
            return lList;
        }

        public static bool ProxyAvailable
        {
            get { return proxyAvailable; }
            set { proxyAvailable = value; }
        }
    }
}
