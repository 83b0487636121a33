using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.Web
{
	/// <summary>
	/// Base class for all NetObject types
	/// </summary>
	public abstract class NetObject
	{
		/// <summary>
		/// Set only through NetObjectID; Equals and GetHashCode assume it is non-null and throw
		/// otherwise.
		/// </summary>
		private String _netObjectId;
		// for limitation setting and filtering and element management
		protected Dictionary<String, Object> Properties = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

		#region public properties and accessors

		/// <summary>
		/// Gets or sets the NetObjectID.
		/// </summary>
		/// <value>The NetObjectID.</value>
		public string NetObjectID
		{
			get { return this._netObjectId; }
			set { this._netObjectId = value; }
		}

		/// <summary>
		/// Gets the Name of this NetObject.
		/// </summary>
		/// <value>The Name.</value>
		public abstract string Name { get; }

		/// <summary>
		/// Gets the Property value specified by field name.
		/// </summary>
		public object this[string field]
		{
			// Throws KeyNotFoundException for a field that was never loaded; GetProperty returns a
			// default instead.
			get { return this.Properties[field]; }
		}

        /// <summary>
        /// Get all specified object properties
        /// </summary>
        public Dictionary<string, object> ObjectProperties
        {
            get { return this.Properties; }
        }

        /// <summary>
        /// Returns specified object property
        /// </summary>
        /// <typeparam name="T">A type of objects property</typeparam>
        /// <param name="key">Specified object property name</param>
        public T GetProperty<T>(string key)
        {
            T result = default(T);

            // A null or empty key, a missing key, null and DBNull all yield default(T), so absent
            // and empty values look the same.
            if (!string.IsNullOrEmpty(key))
            {
                object myValue = null;
                if (this.Properties.TryGetValue(key, out myValue))
                {
                    if ((myValue != null) && !(myValue is DBNull))
                    {
                        // A direct unboxing cast: the stored type must match T exactly, so a boxed
                        // int read as long throws InvalidCastException.
                        result = (T)myValue;
                    }
                }
            }

            return result;
        }

		/// <summary>
		/// Gets a relative URI of an icon file for a given object type
		/// </summary>
		public virtual string IconPath
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// Return if can access object based on limitation and item type.
		/// </summary>
		public virtual bool PassesLimitation(Limitation myLimit)
		{
			// Denies access by default; a subclass must override to become visible under any
			// limitation.
			return false;
		}
		
		/// <summary>
		/// Gets the parent object of this object
		/// </summary>
		public virtual NetObject Parent { get { return null; } }
		
		#endregion

		protected void GetFields(IDataReader reader, params string[] fieldNames)
		{
			foreach (string fieldName in fieldNames)
			{
				// Overwrites any earlier value with the same key; a name absent from the reader
				// throws IndexOutOfRangeException.
				Properties[fieldName] = reader[fieldName];
			}
		}

		/// <summary>
		/// Converts a generic Enumerable type into a List of NetObjects.
		/// </summary>
		/// <param name="list">The input list.</param>
		/// <returns>List&lt;NetObject&gt;</returns>
		protected static IEnumerable<NetObject> ConvertList<S>(IEnumerable<S> list) where S : NetObject
		{
			List<NetObject> output = new List<NetObject>();
			foreach (S obj in list)
			{
				NetObject netObj = (NetObject) obj;
				output.Add(netObj);
			}
			return output;
		}

		#region Equality Members

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">The object to compare with the current object. </param>
		/// <returns>
		/// true if the specified object is equal to the current object; otherwise, false.
		/// </returns>
		public override bool Equals(Object obj)
		{
		    // Case-insensitive comparison of identifiers, so "c:5" equals "C:5".
		    return (obj is NetObject) && ((NetObject)obj).NetObjectID.Equals(NetObjectID, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// Hashes case-insensitively to match Equals, so "c:5" and "C:5" hash the same.
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(NetObjectID);
		}

		#endregion
	}
}
