/*
 * Maps one item of an XML feed to properties through XmlSerializer attributes, with an Enclosure
 * child that carries a url attribute. Title, link and publication-date text expand %NAME%
 * environment-variable references as they are set. PubDate parses that text each time it is read.
 * The Tags and Enclosure getters create empty objects when needed, so they never return null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValteMex.Orion.Web
{
    public class PostItem
    {
        private int _id;
        private string _owner;
        private string _title;
        private string _link;
        private string _pubDate;
        private int _downloadCount;
        private int _viewCount;
        private double _rating;
        private List<string> _tags;
        private Enclosure _enclosure;

        public PostItem()
        {
        }

        [XmlElement("downloadid")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [XmlElement("creator")]
        public string Owner
        {
            get { return _owner;}
            set { _owner = value; }
        }

        [XmlElement("rating")]
        public double Rating
        {
            get { return _rating; }
            set { _rating = value; }
        }

        [XmlElement("title")]
        public string Title
        {
            get { return _title; }
            // ExpandEnvironmentVariables replaces each %NAME% with that variable's value and
            // leaves unknown names as written; for example, "%TEMP%\a" becomes the temp path
            // followed by \a.
            set { _title = Environment.ExpandEnvironmentVariables(value); }
        }

        [XmlElement("link")]
        public string Link
        {
            get { return _link; }
            set { _link = Environment.ExpandEnvironmentVariables(value); }
        }

        [XmlElement("pubdate")]
        public string PubDateString
        {
            get { return _pubDate; }
            set { _pubDate = Environment.ExpandEnvironmentVariables(value); }
        }

        /// <summary>
        /// Read-only, so XmlSerializer skips it. Each read parses the stored text using the current
        /// culture's rules and returns DateTime.MinValue when the text is null or is not a date.
        /// </summary>
        public DateTime PubDate
        {
            get
            {
                DateTime date;
                if (!DateTime.TryParse(_pubDate, out date))
                    return DateTime.MinValue;
                return date;
            }
        }

        [XmlElement("downloads")]
        public int DownloadCount
        {
            get { return _downloadCount; }
            set { _downloadCount = value; }
        }

        [XmlElement("views")]
        public int ViewCount
        {
            get { return _viewCount; }
            set { _viewCount = value; }
        }

        /// <summary>
        /// Serialized as a keywords element that holds one keyword element per tag; the lazy getter
        /// lets callers add tags without checking for null.
        /// </summary>
        [XmlArray("keywords"), XmlArrayItem("keyword")]
        public List<string> Tags
        {
            get
            {
                if (_tags == null)
                    _tags = new List<string>();
                return _tags;
            }
            set { _tags = value; }
        }

        [XmlElement("enclosure")]
        public Enclosure Enclosure
        {
            get
            {
                if (_enclosure == null)
                    _enclosure = new Enclosure();
                return _enclosure;
            }
            set { _enclosure = value; }
        }
    }

    public class Enclosure
    {
        private string _url;

        [XmlAttribute("url")]
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
    }
}
