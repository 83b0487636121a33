/*
 * Checks that ModuleConfig reads the file named by InstanceConfigurationFile, uses defaults for
 * absent or unparsable entries, and rereads the file only when its write time has changed and more
 * than thirty seconds have passed since the last check. The test rewinds the private _lastCheck
 * field so it does not have to wait.
 */
using System;
using System.IO;
using System.Reflection;
using ValteMex.Netflow.Config;
using Xunit;

namespace ValteMex.Tests.NetflowConfig
{
    public class ModuleConfigTests
    {
        [Fact]
        public void ReadsTheFile_AndReloadsItOnlyAfterThirtySecondsAndAChange()
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "<configuration><ajax><pollTime>2500</pollTime><activityTimeout>x</activityTimeout></ajax><maxSearchResults>77</maxSearchResults>"
                    + "<asyncResources><loadingDelay threshold=\"5000\" delay=\"1500\" /><loadingDelay threshold=\"bad\" delay=\"1\" /></asyncResources></configuration>");
                ModuleConfig.InstanceConfigurationFile = path;

                // The loading delay is the first value asked for (as AjaxResourceHost does).
                Assert.Equal(1500, ModuleConfig.GetLoadingDelayForThreshold(5000));
                // Only threshold 5000 gets the file's 1500; 4999 here and -1 below both get 750.
                Assert.Equal(750, ModuleConfig.GetLoadingDelayForThreshold(4999));
                Assert.Equal(2500, ModuleConfig.AsyncPollTime);
                // The unparsable "x" is expected to give 5, and MaxSearchResultsPerPage, which is
                // absent from the file, 250.
                Assert.Equal(5, ModuleConfig.AsyncActivityTimeout);
                Assert.Equal(77, ModuleConfig.MaxSearchResults);
                Assert.Equal(250, ModuleConfig.MaxSearchResultsPerPage);
                Assert.Equal(750, ModuleConfig.GetLoadingDelayForThreshold(-1));

                File.WriteAllText(path, "<configuration><ajax><pollTime>900</pollTime></ajax></configuration>");
                // A newer write time is not enough on its own: the next read still returns 2500
                // because thirty seconds have not passed.
                File.SetLastWriteTime(path, DateTime.Now.AddMinutes(1));
                Assert.Equal(2500, ModuleConfig.AsyncPollTime);

                // A last check 31 seconds back lets the next read reload the file. Values missing
                // from the new file go back to defaults: 5000 results and a 750 delay.
                typeof(ModuleConfig).GetField("_lastCheck", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, DateTime.Now.AddSeconds(-31));
                Assert.Equal(900, ModuleConfig.AsyncPollTime);
                Assert.Equal(5000, ModuleConfig.MaxSearchResults);
                Assert.Equal(750, ModuleConfig.GetLoadingDelayForThreshold(5000));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
