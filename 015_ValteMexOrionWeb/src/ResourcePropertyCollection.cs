/*
 * A string dictionary of one resource's properties that mirrors each change to storage through
 * ResourcePropertiesDAL when the resource ID is positive. With an ID of zero or less, it acts as a
 * purely in-memory dictionary. Loading happens in the constructor through a per-record callback.
 * StringDictionary keys are case-insensitive.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web
{
	public class ResourcePropertyCollection : StringDictionary
	{
		readonly int _resourceID;

        private ResourcePropertyCollection() { } // this prevents 0-argument constructor calls

        public ResourcePropertyCollection(int resourceId, bool loadProperties)
        {
            _resourceID = resourceId;
            if(loadProperties)
            {
                ResourcePropertiesDAL.GetRecordsByResourceID(_resourceID, InitHandler);
            }
        }


        public ResourcePropertyCollection(int resourceID)
            : this(resourceID, true)
        {


        }

		private void InitHandler(IDataReader reader)
		{
			// This runs once per record and writes only memory. A later record with the same name
			// overwrites the earlier one.
			base[reader["PropertyName"].ToString()] = reader["PropertyValue"].ToString();
		}

        /// <summary>
        /// Only memory is updated. A duplicate key throws ArgumentException.
        /// </summary>
        public void AddWithoutSave(string key, string value)
        {
            base.Add(key, value);
        }

		public override void Add(string key, string value)
		{
            // Memory is updated first, so a duplicate key throws before storage is touched.
            AddWithoutSave(key, value);

			if (_resourceID > 0)
			{
				ResourcePropertiesDAL.AddProperty(_resourceID, key, value);
			}
		}

		public override void Clear()
		{
			base.Clear();
			if (_resourceID > 0)
			{
				ResourcePropertiesDAL.DeleteRecordsByResourceID(_resourceID);
			}
		}

		public override void Remove(string key)
		{ 
			base.Remove(key);
			
			if (_resourceID > 0)
			{
                ResourcePropertiesDAL.DeleteRecord(_resourceID, key);		
			}
		}

		public override string this[string key]
		{
			get
			{
				return base[key];
			}
			set
			{
				if (_resourceID > 0)
				{
					// This must run before base[key] is set. Otherwise the key would always exist,
					// and a new property would be sent as an update instead of an add.
					if (ContainsKey(key))
					{
						ResourcePropertiesDAL.UpdateProperty(_resourceID, key, value);
					}
					else
					{
						ResourcePropertiesDAL.AddProperty(_resourceID, key, value);
					}
				}

				base[key] = value;
			}
		}
	}
}
