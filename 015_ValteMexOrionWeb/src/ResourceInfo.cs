/*
 * Describes one resource placed on a view: its column, position, file, titles, and a property
 * collection tied to its ID that is built on first use. Instances sort by column, then position,
 * then ID. Cloning saves a new copy through ResourceManager.Insert and then refills that copy's
 * properties.
 */
using System;
using System.Web;
using System.Collections;
using System.Web.UI;
using ValteMex.Logging;


namespace ValteMex.Orion.Web
{
	public class ResourceInfo : IComparable<ResourceInfo>, ICloneable
	{
        private ResourcePropertyCollection _properties;
        
        public int Column;

	    private string _subTitle;

        #region SubTitle
        /// <summary>
        /// Both this and Title cut values longer than 255 characters to their first 255, so a
        /// 300-character value keeps characters 0 to 254.
        /// </summary>
        public string SubTitle
        {
            get
            {
                return _subTitle;
            }
            set
            {
                _subTitle = (value.Length > 255) ? value.Substring(0, 255) : value;
            }
        }
        #endregion

        private string _title;

        #region Title
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = (value.Length > 255) ? value.Substring(0, 255) : value;
            }
        }
        #endregion

	    public int Position;

		public string Name;
		
		public string File;
		
		public ViewInfo View;

	    private int _id;

	    /// <summary>
	    /// Setting the ID always replaces the property collection with a new one for that ID, which
	    /// drops any pairs held in memory; this is why ResourceManager.Insert reads Properties
	    /// before it assigns the new ID.
	    /// </summary>
	    public int ID
	    {
            get { return _id;  }
            set 
            {
                _id = value;
                _properties = new ResourcePropertyCollection(_id);
            }
	    }

		public ResourceInfo()
		{
		}

        /// <summary>
        /// Copies every field except the property collection, which the copy builds from the copied
        /// ID on first use.
        /// </summary>
        public ResourceInfo(ResourceInfo rInfo)
        {
            Column = rInfo.Column;
            Position = rInfo.Position;
            Name = rInfo.Name;
            _subTitle = rInfo._subTitle;
            File = rInfo.File;
            View = rInfo.View;
            _title = rInfo._title;
            _id = rInfo._id;
        }

        public ResourceInfo(int resourceId, ResourcePropertyCollection properties)
        {
            this._id = resourceId;
            this._properties = properties;
        }

        /// <summary>
        /// View must be set; the width is the view's width for this resource's column.
        /// </summary>
        public int Width
	    {
            get { return View.GetColumnWidth(Column); }
	    }

        #region GetAsyncResourceAspPath
        public string GetAsyncResourceAspPath(string netObjectId)
	    {       
            return "";
	    }
        #endregion

        #region IsAspNetControl
        public bool IsAspNetControl
        {
            get
            {
                return this.File.EndsWith(".ascx", StringComparison.InvariantCultureIgnoreCase);
            }
        }
        #endregion

        #region Properties
        public ResourcePropertyCollection Properties
        {
            get
            {
                if (_properties == null)
                    _properties = new ResourcePropertyCollection(ID);
                return _properties;
            }
		}
	    #endregion

        #region IComparable<ResourceInfo> Members

        /// <summary>
        /// For example, column 1 position 2 sorts before column 1 position 3, and column 0 sorts
        /// before both.
        /// </summary>
        public int CompareTo(ResourceInfo other)
        {
            int retVal = Column.CompareTo(other.Column);
            if (retVal == 0)
                retVal = Position.CompareTo(other.Position);
            if (retVal == 0)
                retVal = ID.CompareTo(other.ID);

            return retVal;
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Insert gives the copy a new ID, and the ID setter gives it a fresh property collection;
        /// that collection is then cleared and refilled with this instance's pairs.
        /// </summary>
        public object Clone()
        {
            ResourceInfo resource = new ResourceInfo(this);
            ResourceManager.Insert(resource);

            resource.Properties.Clear();
            foreach (DictionaryEntry pair in Properties)
            {
                resource.Properties.Add((string)pair.Key, (string)pair.Value);
            }

            return resource;
        }

        #endregion
    }
}
