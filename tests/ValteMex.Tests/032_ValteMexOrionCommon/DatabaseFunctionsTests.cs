/*
 * Checks that DatabaseFunctions.CreateConnection opens its connection and does not merely build
 * it, by pointing it at a closed port in a second AppDomain and expecting a SqlException.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using Xunit;

namespace ValteMex.Tests.OrionCommon
{
    public class DatabaseFunctionsTests
    {
        [Fact]
        public void CreateConnection_OpensIt_SoAClosedPortFailsThere()
        {
            // Nothing listens on 127.0.0.1:1.
            const string database = "Data Source=127.0.0.1,1;Initial Catalog=NetFlow;Integrated Security=SSPI;Connect Timeout=2";
            // The new domain's configuration holds the connection string under the name
            // ValteMexOrion.
            var domain = Played.Domain("ClosedPort", "<configuration><connectionStrings><add name='ValteMexOrion' connectionString='"
                + database + "'/></connectionStrings></configuration>");
            try
            {
                domain.DoCallBack(CreateConnection);
                // Only the type name crosses back; the value stays null if no SqlException was
                // thrown.
                Assert.Equal(typeof(SqlException).Name, domain.GetData("failure"));
            }
            finally
            {
                // Waits out the 2-second connect timeout before unloading.
                Played.UnloadAfterSql(domain, database);
            }
        }

        private static void CreateConnection()
        {
            try
            {
                DatabaseFunctions.CreateConnection().Dispose();
            }
            catch (SqlException ex)
            {
                AppDomain.CurrentDomain.SetData("failure", ex.GetType().Name);
            }
        }
    }
}
