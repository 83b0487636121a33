/*
 * Checks that the generated resource accessors read their text from the embedded resources and
 * that the format strings take their arguments.
 */
using System.Globalization;
using ValteMex.Netflow.Strings;
using Xunit;

namespace ValteMex.Tests.NetflowStrings
{
    public class StringsResourceTests
    {
        [Fact]
        public void KeysLoadFromTheManifestResourcesTheAccessorsName()
        {
            // 012's CustomMethodAttribute looks its key up by name; 012 and 020 fill the placeholders.
            Assert.Equal(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_45, GUI_NetflowDatabaseMaintenance.ResourceManager.GetString("NTADBMCODE_MM0_45"));
            Assert.False(string.IsNullOrEmpty(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_45));
            Assert.Contains("IX_Flows", string.Format(GUI_NetflowDatabaseMaintenance.NTADBMCODE_MM0_47, "Flows", "IX_Flows"));
            // Read in the invariant culture, this string takes three arguments, and the third one,
            // 42, must show in the result.
            Assert.Contains("42", string.Format(Resources.ResourceManager.GetString("NTALIBCODE_MM0_38", CultureInfo.InvariantCulture), 1.5, 2.5, 42));
        }
    }
}
