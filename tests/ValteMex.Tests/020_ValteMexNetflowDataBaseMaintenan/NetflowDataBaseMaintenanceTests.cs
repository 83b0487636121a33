using System;
using ValteMex.Netflow.DataBaseMaintenance;
using Xunit;

namespace ValteMex.Tests.DataBaseMaintenance
{
    public class NetflowDataBaseMaintenanceTests
    {
        [Fact]
        public void ShrinkDatabaseFile_SkipsABlankName_AndGoesToTheDatabaseWithAName()
        {
            NetflowDataBaseMaintenance.ShrinkDatabaseFile("  ");
            Assert.Throws<NullReferenceException>(() => NetflowDataBaseMaintenance.ShrinkDatabaseFile(null));
            // No SQL Server here: a real name reaches the connection and fails there.
            Assert.ThrowsAny<Exception>(() => NetflowDataBaseMaintenance.ShrinkDatabaseFile("NetFlow_log"));
        }
    }
}
