using CoreResources = ValteMex.Orion.Core.Strings.Resources;
using DravonixResources = ValteMex.Dravonix.Core.Strings.Resources;
using Xunit;

namespace ValteMex.Tests.OrionCoreStrings
{
    public class CoreStringsResourceTests
    {
        [Fact]
        public void KeysLoadFromTheManifestResourcesTheAccessorsName()
        {
            // 015 builds button keys from the enum name and formats the response time in milliseconds.
            Assert.Equal(CoreResources.CommonButtonType_Next, CoreResources.ResourceManager.GetString("CommonButtonType_" + "Next"));
            Assert.False(string.IsNullOrEmpty(CoreResources.CommonButtonType_Next));
            Assert.Contains("250", string.Format(CoreResources.CFGDATA_TM0_19, 250));
            // No code uses a Dravonix key, but its resource set must load (Mono throws when it is missing).
            Assert.Null(DravonixResources.ResourceManager.GetString("CWLIBCODE_TM0_36"));
        }
    }
}
