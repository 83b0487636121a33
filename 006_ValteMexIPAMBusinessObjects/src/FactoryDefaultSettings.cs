/*
 * FactoryDefaultSettings serves built-in default settings, keyed by setting name, from one lazily
 * created shared instance. The constructor fills a fixed table once. GetEntry hands out a clone of
 * an entry rather than the stored object, and one lock guards both creation and lookup.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.IPAM.BusinessObjects
{
	public class FactoryDefaultSettings
	{
		/// <summary>
		/// This single static lock serializes both first-time construction in Instance and every
		/// dictionary read in GetEntry.
		/// </summary>
		private static object syncLock = new object();
		private static FactoryDefaultSettings instance = null;
		private Dictionary<String, Setting> items = new Dictionary<string,Setting>();

		#region Properites
			public static FactoryDefaultSettings Instance 
			{ 
				get 
				{
					lock (syncLock) 
					{
						if (instance == null)
						{
							instance = new FactoryDefaultSettings();
						}
						return instance;
					}
				}
			}
		#endregion

		#region Construction
		/// <summary>
		/// This adds eight defaults. Dictionary.Add throws on a repeated key, so each name must
		/// appear only once.
		/// </summary>
		private FactoryDefaultSettings()
		{
			items.Add("Defaults.SubnetCidr", new Setting(SettingCategory.Global, "Defaults.SubnetCidr", (Int32)24));
			items.Add("Defaults.SubnetAddIPs", new Setting(SettingCategory.Global, "Defaults.SubnetAddIPs", true));

			items.Add("Import.DontShowIntroPage", new Setting(SettingCategory.User, "Import.DontShowIntroPage", false));
			
			items.Add("Custom.DontShowCustomWarning", new Setting(SettingCategory.User, "Custom.DontShowCustomWarning", false));

			items.Add("Defaults.ScanEnable", new Setting(SettingCategory.Global, "Defaults.ScanEnable", true));
			items.Add("Defaults.ScanInterval", new Setting(SettingCategory.Global, "Defaults.ScanInterval", TimeSpan.FromHours(4)));

			items.Add("Defaults.NeighborScanEnable", new Setting(SettingCategory.Global, "Defaults.NeighborScanEnable", false));
			items.Add("Defaults.NeighborScanInterval", new Setting(SettingCategory.Global, "Defaults.NeighborScanInterval", TimeSpan.FromHours(1)));
		}
		#endregion

		#region Methods
		public Setting GetEntry(SettingCategory category, String name)
		{
			Setting s;

			lock (syncLock) 
			{
				s = null;
				// Only the name selects the entry; the category argument is not consulted. An
				// unknown name, or a null stored value, returns null.
				if(!items.TryGetValue(name, out s) || null==s)return null;
				return s.Clone() as Setting;
			}
		}
		#endregion
	}
}
