/*
 * Wraps a private DiscoveryPluginItems<Credential> so that a list of Credential objects can be
 * serialized under its own data contract name while callers use it as an ordinary
 * IList<Credential>. Every member forwards straight to that wrapped field, including ForEach and
 * RemoveAll. Behavior on bad indexes, duplicates or nulls is therefore whatever
 * DiscoveryPluginItems does.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Core.Models.Credentials
{
	[System.Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name = "SerializableCredentialList", Namespace = "http://schemas.example/2008/Orion")]
	public class SerializableCredentialList : IList<Credential>
	{
		/// <summary>
		/// This private field is the only data member, so the serialized form holds just these
		/// items and no other state.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute]
		private Discovery.DiscoveryPluginItems<Credential> credentials;

		public SerializableCredentialList()
		{
			this.credentials = new Discovery.DiscoveryPluginItems<Credential>();
		}

		/// <summary>
		/// Copies the source items one by one in enumeration order into a new collection, so later
		/// changes to source are not reflected. A null source throws ArgumentNullException before
		/// the field is created.
		/// </summary>
		public SerializableCredentialList(IEnumerable<Credential> source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			this.credentials = new Discovery.DiscoveryPluginItems<Credential>();
			foreach (Credential c in source)
				this.credentials.Add(c);
		}

		public void ForEach(Action<Credential> action)
		{
			this.credentials.ForEach(action);
		}

		public int RemoveAll(Predicate<Credential> match)
		{
			return this.credentials.RemoveAll(match);
		}

		#region IList Members

		public int IndexOf(Credential item)
		{
			return this.credentials.IndexOf(item);
		}

		public void Insert(int index, Credential item)
		{
			this.credentials.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			this.credentials.RemoveAt(index);
		}

		public Credential this[int index]
		{
			get { return this.credentials[index]; }
			set { this.credentials[index] = value; }
		}

		#endregion

		#region ICollection Members

		public void Add(Credential item)
		{
			this.credentials.Add(item);
		}

		public void Clear()
		{
			this.credentials.Clear();
		}

		public bool Contains(Credential item)
		{
			return this.credentials.Contains(item);
		}

		public void CopyTo(Credential[] array, int arrayIndex)
		{
			this.credentials.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return this.credentials.Count; }
		}

		public bool IsReadOnly
		{
			get { return this.credentials.IsReadOnly; }
		}

		public bool Remove(Credential item)
		{
			return this.credentials.Remove(item);
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator<Credential> GetEnumerator()
		{
			return this.credentials.GetEnumerator();
		}

		/// <summary>
		/// Non-generic enumeration returns the same enumerator as the generic GetEnumerator.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.credentials.GetEnumerator();
		}

		#endregion
	}
}
