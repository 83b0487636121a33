/*
 * ASP.NET profile provider that reads and writes a fixed set of core account properties through
 * AccountProfileDAL and passes every requested property on to each registered module profile
 * plugin. Reads and writes both filter the incoming collection down to the names in _coreProps for
 * the account store. Both then resolve the plugin key with GetPluginUserName, so group accounts
 * read and write their group's plugin settings. Listing and searching go through the Membership
 * API and report one profile per user. The delete and inactive-profile members return zero or an
 * empty collection and change nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Web;
using System.Web.Profile;
using System.Web.Security;

using ValteMex.Orion.Web.DAL;
using ValteMex.Logging;

namespace ValteMex.Orion.Web
{
	internal class OrionProfileProvider : ProfileProvider
	{
        private static readonly Log _log = new Log();

		/// <summary>
		/// Names of the properties kept in the account store. Any other requested property is
		/// served only by the plugins. Reads and writes both filter by this list, so a name added
		/// here is loaded and saved through AccountProfileDAL.
		/// </summary>
		private readonly string[] _coreProps = 
            new string[]
                {
                    "AccountEnabled",
                    "DisableSessionTimeout",
                    "AllowAdmin",
                    "AllowNodeManagement",
                    "AllowCustomize",
                    "AlertSound",
                    "LastLogin",
                    "LimitationID1",
                    "LimitationID2",
                    "LimitationID3",
                    "SummaryViewID",
                    "HomePageViewID",
                    "DefaultNetObject",
                    "DefaultNetObjectID",
                    "Expires",
                    "ReportFolder",
                    "AllowEventClear",
                    "MenuName",
                    "ToolsetIntegration",
                    "AccountType",
                    "GroupInfo",
                    "GroupPriority"
                };

		#region implementation

		private string _appName;

		public override string ApplicationName
		{
			get { return _appName; }
			set { _appName = value; }
		}

		/// <summary>
		/// An empty provider name falls back to "OrionProfileProvider", and an empty description is
		/// replaced before the base call sees config.
		/// </summary>
		public override void Initialize(string name, NameValueCollection config)
		{
			if (config == null)
				throw new ArgumentNullException("config");

			if (string.IsNullOrEmpty(name))
				name = "OrionProfileProvider";

			if (String.IsNullOrEmpty(config["description"]))
			{
				config.Remove("description");
				config.Add("description", "ValteMex.Orion.Web.OrionProfileProvider");
			}

			base.Initialize(name, config);

			// If config has no applicationName entry, ApplicationName stays null.
			ApplicationName = config["applicationName"];
		}

		/// <summary>
		/// This delete and the two DeleteProfiles overloads remove nothing and report a count of
		/// zero.
		/// </summary>
		public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate)
		{
			return 0;
		}

		public override int DeleteProfiles(string[] usernames)
		{
			return 0;
		}

		public override int DeleteProfiles(ProfileInfoCollection profiles)
		{
			return 0;
		}

		/// <summary>
		/// The inactive-profile queries always return an empty collection with a total of zero.
		/// </summary>
		public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption,
			string usernameToMatch,
			DateTime userInactiveSinceDate,
			int pageIndex,
			int pageSize,
			out int totalRecords)
		{
			ProfileInfoCollection ic = new ProfileInfoCollection();
			totalRecords = 0;
			return ic;
		}

		public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption,
			DateTime userInactiveSinceDate,
			int pageIndex,
			int pageSize,
			out int totalRecords)
		{
			ProfileInfoCollection ic = new ProfileInfoCollection();
			totalRecords = 0;
			return ic;
		}

		public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate)
		{
			return 0;
		}

		public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption,
			String usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
		{
            // pageIndex and pageSize are checked before anything else, so invalid paging throws
            // even for anonymous requests.
            if (pageIndex < 0)
            {
                _log.Debug("Received negative pageIndex in FindUsersByName.");
                throw new ArgumentException("pageIndex cannot be negative.", "pageIndex");
            }
            if (pageSize < 1)
            {
                _log.Debug("pageSize less than one in FindUsersByName.");
                throw new ArgumentException("pageSize must be at least one.", "pageSize");
            }

			ProfileInfoCollection profileCollection = new ProfileInfoCollection();
			if (authenticationOption == ProfileAuthenticationOption.Anonymous)
			{
				totalRecords = 0;
				return profileCollection;
			}

			// Only an exact user name is matched, through Membership.GetUser, so there is at most
			// one result. totalRecords is 1 whenever the user exists, but the profile is added
			// only for page 0. For example, pageIndex 1 with a found user returns a total of 1 and
			// an empty page.
			MembershipUser aUser = Membership.GetUser(usernameToMatch);
			if (aUser != null)
			{
				totalRecords = 1;
                // The user's last activity date is used as both the activity date and the update
                // date, and the size is fixed at 1.
                ProfileInfo aProf = new ProfileInfo(usernameToMatch, false, aUser.LastActivityDate, aUser.LastActivityDate, 1);
				if (pageIndex == 0)
					profileCollection.Add(aProf);
			}
			else
				totalRecords = 0;

			return profileCollection;
		}

		public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption,
			int pageIndex, int pageSize,
			out int totalRecords)
		{
			if (pageIndex < 0)
			{
                _log.Debug("Received negative pageIndex in FindUsersByName.");
                throw new ArgumentException("pageIndex cannot be negative.", "pageIndex");
			}
			if (pageSize < 1)
			{
                _log.Debug("pageSize less than one in FindUsersByName.");
                throw new ArgumentException("pageSize must be at least one.", "pageSize");
			}

			ProfileInfoCollection profileCollection = new ProfileInfoCollection();
			if (authenticationOption == ProfileAuthenticationOption.Anonymous)
			{
				totalRecords = 0;
				return profileCollection;
			}

			// Paging and the total come from the membership provider. totalRecords therefore
			// counts all users, not just the users on this page.
			MembershipUserCollection userCollection = Membership.GetAllUsers(pageIndex, pageSize, out totalRecords);
			foreach (MembershipUser aUser in userCollection)
			{
				ProfileInfo aProf = new ProfileInfo(aUser.UserName, false, aUser.LastActivityDate,aUser.LastActivityDate, 1);
				profileCollection.Add(aProf);
			}

			return profileCollection;
		}

		public override System.Configuration.SettingsPropertyValueCollection GetPropertyValues(
			SettingsContext context, SettingsPropertyCollection collection)
		{
			SettingsPropertyValueCollection PropValCollection = new SettingsPropertyValueCollection();
			SettingsPropertyCollection sPropCollection = new SettingsPropertyCollection();
			// A null context throws. A context with an empty user name gets an empty collection
			// back, without touching the store or the plugins.
			if (context == null)
				throw new ArgumentNullException("context");

			String aUName = (String)context["UserName"];
			if (String.IsNullOrEmpty(aUName))
				return PropValCollection;

		    // Only the requested core properties reach the store. For example, a request for
		    // AllowAdmin plus a plugin-only property puts just AllowAdmin into sPropCollection.
		    foreach (var name in _coreProps)
		    {
		        SettingsProperty p = collection[name];
		        if (p != null)
		            sPropCollection.Add(p);
		    }

		    SettingsPropertyValueCollection sPropValCollection;

            sPropValCollection = AccountProfileDAL.GetProperties(aUName, sPropCollection);

            // MenuName is trimmed of surrounding whitespace before callers see it.
            if (sPropValCollection["MenuName"] != null)
                sPropValCollection["MenuName"].PropertyValue = sPropValCollection["MenuName"].PropertyValue.ToString().Trim();

            foreach (SettingsPropertyValue p in sPropValCollection)
                PropValCollection.Add(p);
    
			// Plugins are asked by the group name for group accounts, so every member of a group
			// reads the same plugin settings.
			aUName = GetPluginUserName(aUName);

			// Each plugin gets the full requested collection, core names included. Plugin values
			// are appended after the core values.
			foreach (IProfilePlugin plugin in OrionModuleManager.ProfilePlugins)
			{
			    SettingsPropertyValueCollection vals = plugin.GetProperties(aUName, collection);
                foreach (SettingsPropertyValue v in vals)
                    PropValCollection.Add(v);
			}
            
			return PropValCollection;
		}

		public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
		{
			SettingsPropertyValueCollection sPropValCollection = new SettingsPropertyValueCollection();
			if (context == null)
				throw new ArgumentNullException("context");

			// The UserName entry has to be present for ToString. An empty name saves nothing.
			string aUName = context["UserName"].ToString();
			if (String.IsNullOrEmpty(aUName))
				return;

			// Only core values present in the incoming collection are passed to AccountProfileDAL.
			foreach (String name in _coreProps)
			{
				SettingsPropertyValue v = collection[name];
				if (v != null)
					sPropValCollection.Add(v);
			}
			AccountProfileDAL.SetProperties(aUName, sPropValCollection);

			// The plugins save under the name GetPropertyValues asks them with: the group name
			// for group accounts.
			aUName = GetPluginUserName(aUName);

			// Every plugin receives the entire incoming collection, not the filtered core set, and
			// one log line is written per module.
			foreach (IProfilePlugin plugin in OrionModuleManager.ProfilePlugins)
			{
			    _log.InfoFormat("Setting profile properties for module {0}.", plugin.ModuleID);
				plugin.SetProperties(aUName, collection);
			}
		}

		#endregion

		/// <summary>
		/// The name the profile plugins keep a user's settings under: the group name for a group
		/// account with group info, otherwise the account name itself.
		/// </summary>
		private static string GetPluginUserName(string userName)
		{
			OrionMembershipUser m = MembershipAccountDAL.GetUser(userName, "OrionMembershipProvider");
			// GroupInfo made only of whitespace counts as no group. A missing account or a
			// non-group account keeps the login name.
			if (m != null && m.AccountType == OrionUserType.IsGroup && !string.IsNullOrEmpty((m.GroupInfo ?? string.Empty).Trim()))
			{
				return m.GroupInfo;
			}
			return userName;
		}
	}

}
