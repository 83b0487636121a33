/*
 * Holds one information-service connection that is opened in the constructor and used by every
 * query until Dispose. Query runs a SWQL statement through a command and data adapter bound to
 * that connection and returns the filled table. Dispose closes and disposes the connection, then
 * clears the field.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Security;

using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;

namespace ValteMex.IPAM.Client.SwisProxy
{
#pragma warning disable 1591

    /// <summary>
    /// IPAM Information Service Proxy Class
    /// </summary>
    public class IpamInformationServiceProxy : IDisposable
    {
        /// <summary>
        /// Shared by all instances; the code here writes to it only when closing the connection
        /// fails.
        /// </summary>
        private static readonly Log log = new Log();

        private InformationServiceConnection connection;

        /// <summary>
        /// constructor
        /// Inside the constructor connection connection object is created 
        /// </summary>
        /// <param name="clientEndpointName">Name of the Endpoint</param>
        /// <param name="remoteServerUri">Address of the server</param>
        /// <param name="credentials">Credential used for authentication</param>
        public IpamInformationServiceProxy(string clientEndpointName, string remoteServerUri, ServiceCredentials credentials)
        {
            // Opening eagerly means an exception from Open propagates out of the constructor.
            this.Connect(clientEndpointName, remoteServerUri, credentials);
        }
        private void Connect(string clientEndpointName, string remoteServerUri, ServiceCredentials credentials)
        {
            connection = new InformationServiceConnection(clientEndpointName, remoteServerUri, credentials);
            connection.Open();
        }

        /// <summary>
        /// query for SWIS information
        /// </summary>
        /// <param name="swqlStatement">SWIS SWQL string</param>
        /// <returns>a DataTable</returns>
        public DataTable Query(string swqlStatement)
        {
            if (swqlStatement == null)
                throw new ArgumentNullException("SwqlStatement must not be null");

            // The command and adapter are disposed when the using blocks end, but the returned
            // table is not, so the caller owns it.
            using (InformationServiceCommand informationCommand = new InformationServiceCommand(swqlStatement, this.connection))
            using (InformationServiceDataAdapter informationDataAdapter = new InformationServiceDataAdapter(informationCommand))
            {
                DataTable informationTable = new DataTable();
                // Fill loads every row into memory, so the caller reads the table without needing
                // the connection afterwards.
                informationDataAdapter.Fill(informationTable);
                return informationTable;
            }
        }

        /// <summary>
        /// Closes the database connection.
        /// </summary>
        public void Dispose()
        {
            if (this.connection != null)
            {
                // A failing Close is logged at debug level and swallowed, so Dispose still
                // disposes the connection and clears the field.
                try
                {
                    connection.Close();
                }
                catch (Exception e)
                {
                    log.DebugFormat("InformationServiceConnection.Close() failed with exception: {0}", e);
                }
                
                connection.Dispose();
                // Clearing the field makes any later Dispose call skip the whole block.
                this.connection = null;
            }
        }
    }
#pragma warning restore 1591
}
