using System;
using System.IO;
using System.ServiceModel;
using System.Xml.Linq;
using System.Xml.XPath;
using ValteMex.IPAM.Contract.ServiceModel;
using ValteMex.Netflow.Contracts;
using ValteMex.Orion.NetFlow;
using Xunit;

namespace ValteMex.Tests.NetFlowService
{
    /// <summary>
    /// The business-layer host runs alone: Mono's net.tcp host queues its next accept and its next receive on the
    /// thread pool, and when other tests keep the pool busy these run after the host has closed (an accept that
    /// then waits ten minutes, a receive that throws on the closing session).
    /// </summary>
    [CollectionDefinition(nameof(BusinessLayerHostTests), DisableParallelization = true)]
    public class BusinessLayerHostCollection
    {
    }

    [Collection(nameof(BusinessLayerHostTests))]
    public class BusinessLayerHostTests
    {
        [Fact]
        public void BusinessLayerHostOpensFromTheServiceConfig_AndAnswersOn127001()
        {
            // The collector's own App.config (copied beside the tests), its database at a closed local port so that SQL fails at once.
            var config = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ValteMex.Orion.NetFlow.Service.exe.config"));
            const string database = "Data Source=127.0.0.1,1;Initial Catalog=NetFlow;Integrated Security=SSPI;Connect Timeout=2";
            config.Root.Element("connectionStrings").Element("add").SetAttributeValue("connectionString", database);
            int port = Played.FreePort();
            config.XPathSelectElement("//service[@name='ValteMex.Orion.NetFlow.NTABusinessLayerService']/endpoint")
                .SetAttributeValue("address", "net.tcp://127.0.0.1:" + port + "/NTABusinessLayerService");
            var domain = Played.Domain("NetFlowService", config.ToString());
            try
            {
                domain.DoCallBack(StartAndCall);
                Assert.Equal(port + " not valid System.Data.SqlClient.SqlException", domain.GetData("answer"));
            }
            finally
            {
                Played.UnloadAfterSql(domain, database);
            }
        }

        private static void StartAndCall()
        {
            var plugin = new NTABusinessLayerPlugin();
            plugin.Start();
            // One proxy for both calls: under Mono a second connection to a freshly opened net.tcp host often hangs.
            var client = new NTABusinessLayerProxy("127.0.0.1", plugin.BusinessLayerPort);
            string licence = "";
            try
            {
                licence = client.GetLicenseInfo().IsValid ? " valid" : " not valid";
                client.DeleteCollectorService("COLLECTOR");
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // The call reached the service, whose DAL found no database; its fault came back.
                AppDomain.CurrentDomain.SetData("answer", plugin.BusinessLayerPort + licence + " " + ex.Detail.Type);
            }
            finally
            {
                // The session ends before the host (Close, or Abort where Close fails).
                client.Shutdown();
                plugin.Stop();
            }
        }
    }
}
