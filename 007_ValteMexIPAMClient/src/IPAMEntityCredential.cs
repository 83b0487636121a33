using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.BusinessObjects.Credentials;
using ValteMex.IPAM.Client.BusinessLayerProxy;
using ValteMex.IPAM.Common.Security;
using ValteMex.IPAM.Common;
using ValteMex.IPAM.Contract.Service;

namespace ValteMex.IPAM.Client
{
	/// <summary>
	/// DHCP Credentials entity.
	/// </summary>
	public class IPAMEntityCredential : ProxyEntity<IIpamCredentialProxy>
	{
		#region public interface

		#region constructor

		internal IPAMEntityCredential(IpamClientProxy proxy) : base(proxy)
		{
		}

		#endregion //constructor

		#region CRUD

		/// <summary>
		/// Creates and saves a credential object.
		/// </summary>
		/// <param name="credential">The credential to save.</param>
		public int Create(ICredentials credential)
		{
			if (credential == null)
			{
				throw new ArgumentNullException("Credential must not be null.");
			}
			return BizLayer.Create(credential);
		}

		/// <summary>
		/// Updates the specified credential.
		/// </summary>
		/// <param name="credential">The credential to save.</param>
		public void Update(ICredentials credential)
		{
			if (credential == null)
			{
				throw new ArgumentNullException("Credential must not be null.");
			}
			BizLayer.Update(credential);
		}

		/// <summary>
		/// Deletes the specified credential.
		/// </summary>
		/// <param name="id">The ID of the credential to delete.</param>
		public void Delete(int id)
		{
			// ID zero is allowed here, unlike DNS records, which require one or more.
			if (id < 0)
			{
				throw new ArgumentOutOfRangeException("Credential id must not be less than zero.");
			}

			BizLayer.Delete(id);
		}

		/// <summary>
		/// Deletes the specified credentials.
		/// </summary>
		/// <param name="ids">The IDs of the credentials to delete.</param>
		public void Delete(int[] ids)
		{
			// A null array throws NullReferenceException; an empty one makes no server call.
			if (ids.Length < 1)
			{
			    return;
			}
			BizLayer.DeleteMany(ids);
		}
		#endregion //CRUD

		/// <summary>
		/// Gets all creadentials of given type.
		/// </summary>
		/// <param name="serverType">Type of wanted credentials.</param>
		/// <returns>List of ICredentials.</returns>
		public List<ICredentials> Get(DhcpServerType serverType)
		{
			return BizLayer.Get(serverType);
		}

		/// <summary>
		/// Returns a credential object by ID.
		/// </summary>
		/// <param name="serverType">Type of wanted credetial.</param>
		/// <param name="id">The credential ID.</param>
		/// <returns>The requested credential, or null if none matched.</returns>
		public ICredentials Get(DhcpServerType serverType,int id)
		{
			if (id < 0)
			{
				throw new ArgumentOutOfRangeException("Credential id must not be less than zero.");
			}

			return BizLayer.Get(serverType,id);
		}

		/// <summary>
		/// Returns a series of credential objects which match the given search criteria.
		/// </summary>
		/// <param name="serverType">Type of wanted credetial.</param>
		/// <param name="name">The search string. The string isn't case sensitive and supports standard SQL-like syntax. The parameter found anywhere.  %ABC matches all credentials that have 'ABC' at the end of the name. ABC% matches all credentials that start with 'ABC'.</param>
		/// <returns>The requested credentials, or null if none matched.</returns>
		public List<ICredentials> Get(DhcpServerType serverType,string name)
		{
			return BizLayer.Get(serverType,name);
		}

		/// <summary>
		/// Determine whether a requested DHCP credentials name exists in GDT.
		/// </summary>
		/// <param name="name">The name to check for.</param>
		/// <returns>True when credential with such name already exists; false otherwise.</returns>
		public bool IsNameExist(string name)
		{
			// Encode string
			string encoded = IPAMInfoProxy.Encode(name);

			// Get credential   
			List<ICredentials> credentials = BizLayer.Get(DhcpServerType.DhcpServer, encoded);
			if (credentials != null && credentials.Count > 0)
			{
                return true;
			}

			// Names must be unique across both DHCP and rogue DHCP credentials.
			credentials = BizLayer.Get(DhcpServerType.RogueDhcpServer, encoded);
			if (credentials != null && credentials.Count > 0)
			{
				return true;
			}

			// Credential of such name doesn't exist.
			return false;
		}

		/// <summary>
		/// Create unique credential name.
		/// </summary>
		/// <param name="original">Original credential name. The method will return unchanged name if credential with such name doesn't exist.</param>
		/// <returns>Unique credential name.</returns>
		public string CreateUniqueName(string original)
		{
			// Encode and decode name.
			string safeOriginal = IPAMInfoProxy.Encode(original);
			// Initial suggestion - (new)Name_Suffix
			string suggestion = safeOriginal;

			// Check if new name already has suffix
			// suffix is at least in form -> Name_0
			Regex regex = new Regex("_[0-9]*$");
			// The pattern also matches a bare trailing underscore, so "abc_" is treated as having
			// an empty suffix.
			Match match = regex.Match(safeOriginal);

			if (match.Success)
			{
				// New name has suffix => create suggestion with adjusted suffix.
				suggestion = safeOriginal.Substring(0, match.Index);
			}

			// Get list of all existing credentials.
			List<ICredentials> credentials = new List<ICredentials>();

			// Get dhcp credentials			
			string encoded = string.Format("{0}%", suggestion);
			List<ICredentials> dhcpCredentials = BizLayer.Get(DhcpServerType.DhcpServer, encoded);
			if (dhcpCredentials != null)
			{
				credentials.AddRange(dhcpCredentials);
			}

			// Get rogue dhcp credentials    
			List<ICredentials> rogueCredentials = BizLayer.Get(DhcpServerType.RogueDhcpServer, encoded);
			if (rogueCredentials != null)
			{
				credentials.AddRange(rogueCredentials);
			}

			// If no credential starting with new name we can use the name..
			if (!credentials.Exists(delegate(ICredentials credential)
				{ return safeOriginal.Equals(credential.Name); }))
			{
				return safeOriginal;
			}

			// Create credential name.
			int iterator = 1;
			// Numbering restarts at one on the stripped base, e.g. "Srv_3" with "Srv_3" and
			// "Srv_1" taken gives "Srv_2". The loop always ends because the list is finite.
			while (true)
			{
				string candidate = string.Format("{0}_{1}", suggestion, iterator);

				if (!credentials.Exists(delegate(ICredentials credential)
					{ return candidate.Equals(credential.Name); }))
				{
					return candidate;
				}

				iterator = iterator + 1;
			}
		}
		#endregion //public interface
	}
}
