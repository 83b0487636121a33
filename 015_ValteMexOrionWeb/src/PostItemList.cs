/*
 * Root of an rss document whose channel element lists item elements, each read into a PostItem,
 * plus a LastModified element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValteMex.Orion.Web
{
    [XmlRoot("rss")]
    public class PostItemList
    {
        private DateTime lastModified;

        [XmlArray("channel"), XmlArrayItem("item")]
        public List<PostItem> ItemList;

        public DateTime LastModified
        {
            get { return lastModified; }
            set { lastModified = value; }
        }
    }
}
