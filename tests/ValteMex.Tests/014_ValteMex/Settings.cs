using System;
using System.Reflection;
using ValteMex.Netflow.Common;

namespace ValteMex.Tests.NetflowWeb
{
    /// <summary>
    /// Puts fresh global settings in GlobalSettingsDALCached's copy, so no database is asked.
    /// </summary>
    internal static class Settings
    {
        public static void Seed(string key, string value)
        {
            var settings = new SettingsDictionary(k => null);
            settings.Add(key, value);
            Type type = typeof(GlobalSettingsDALCached);
            type.GetField("_settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, settings);
            type.GetField("_loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.UtcNow);
        }
    }
}
