/*
 * Checks the JSON that HubbleData produces for recorded SQL, SWQL and business-layer timings.
 */
using System;
using ValteMex.Orion.Web.Hubble;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class HubbleDataTests
    {
        [Fact]
        public void RequestTimingsSerializeWithTheirKindsAndMilliseconds()
        {
            var data = new HubbleData();
            // 15000 ticks of 100 ns each are 1.5 ms, the QueryTime expected below.
            data.AddSqlQuery("SELECT 1", "@a=1", TimeSpan.FromTicks(15000), "Web", "trace");
            data.AddSwqlQuery("SELECT Caption FROM Orion.Nodes", "", TimeSpan.FromMilliseconds(4), "Web", "trace");
            data.AddBusinessLayerCall("GetNode", TimeSpan.FromMilliseconds(2), "CoreBL");

            string json = data.ToJson();
            // The count covers all three entries, including the business-layer call.
            Assert.Contains("\"SqlQueryCount\":3", json);
            Assert.Contains("{\"Sql\":\"SELECT 1\",\"SqlParams\":\"@a=1\",\"QueryType\":\"SQL\",\"QueryTime\":1.5,\"Origin\":\"Web\",\"StackTrace\":\"trace\"}", json);
            Assert.Contains("\"QueryType\":\"SWQL\",\"QueryTime\":4,", json);
            // A business-layer call reuses the query record: its method name goes in Sql,
            // SqlParams is empty and the type is BL.
            Assert.Contains("{\"Sql\":\"GetNode\",\"SqlParams\":\"\",\"QueryType\":\"BL\",\"QueryTime\":2,\"Origin\":\"CoreBL\"", json);
        }
    }
}
