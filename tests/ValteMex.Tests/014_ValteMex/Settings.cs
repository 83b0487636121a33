/*
 * Replaces GlobalSettingsDALCached's private cached settings so that readers get the seeded values
 * and no database is asked.
 */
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
        public static void Seed(params string[] keysAndValues)
        {
            // Arguments come in key/value pairs. A key that was not seeded looks up to null.
            var settings = new SettingsDictionary(k => null);
            for (int i = 0; i < keysAndValues.Length; i += 2)
                settings.Add(keysAndValues[i], keysAndValues[i + 1]);
            Type type = typeof(GlobalSettingsDALCached);
            type.GetField("_settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, settings);
            // The load time is now, so the copy counts as freshly loaded.
            type.GetField("_loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.UtcNow);
        }
    }
}
