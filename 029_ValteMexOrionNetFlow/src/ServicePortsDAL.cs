using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Database access layer for application port analyzer
    /// </summary>
    internal class ServicePortsDAL : IServicePortsDAL
    {
        private static readonly Log myLog = new Log();

        /// <summary>
        /// Enumerates all enabled services and puts it into dictionary 
        /// </summary>
        /// <returns>Dictionary of applications by port id</returns>
        public Dictionary<int, ServiceKey> EnumerateServicePorts()
        {
            Dictionary<int, ServiceKey> enumeratedPorts = new Dictionary<int, ServiceKey>();

            using (SqlCommand cmd = SqlHelper.GetTextCommand("EXEC dbo.swsp_ServicePortsGetEnabled"))
            {
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // Columns are read by position: application id, TCP flag, UDP flag. Only
                        // the value 1 counts as true.
                        int appId = Convert.ToInt32(reader[0]);
                        bool useTcp = Convert.ToInt32(reader[1]) == 1;
                        bool useUdp = Convert.ToInt32(reader[2]) == 1;

                        //We need to check for duplicite rows, because UI allow to create multiple protocols for application
                        if (!enumeratedPorts.ContainsKey(appId))
                            enumeratedPorts.Add(appId, new ServiceKey(appId, useTcp, useUdp));
                        else
                            enumeratedPorts[appId] = new ServiceKey(appId, true, true); // use both TCP a UDP
                    }
                }
            }

            return enumeratedPorts;
        }

        /// <summary>
        /// Enumerates all enabled multi port apps for given app. Key is ID of the app.
        /// </summary>
        /// <returns>Dictionary of multi port apps and its ID</returns>
        public Dictionary<int, MultiPortApp> EnumerateMultiPortApps()
        {
            Dictionary<int, MultiPortApp> multiApps = new Dictionary<int, MultiPortApp>();

            using (SqlCommand cmd = SqlHelper.GetTextCommand("EXEC dbo.swsp_ServicePortsEnumerateMultiPortApps"))
            {
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    // The sentinel key with id 0 marks the state before any row has been read.
                    // This relies on the procedure returning the rows grouped by application id,
                    // with 0 never used as a real id.
                    ServiceKey serviceKey = new ServiceKey(0, true, true);
                    List<int> ports = new List<int>();

                    while (reader.Read())
                    {
                        int portId = Convert.ToInt32(reader[0]);
                        int portNumber = Convert.ToInt32(reader[1]);
                        bool useTcp = Convert.ToInt32(reader[2]) == 1;
                        bool useUdp = Convert.ToInt32(reader[3]) == 1;

                        // A change of id closes the group collected so far. On the first row this
                        // adds the sentinel under key 0, which is removed after the loop. If the
                        // same id shows up again in a second, separate run, Add throws.
                        if (portId != serviceKey.AppNumber)
                        {
                            multiApps.Add(serviceKey.AppNumber, new MultiPortApp(serviceKey, ports));

                            // The protocol flags come from the first row of each group. Flags on
                            // later rows of the same application are ignored.
                            serviceKey = new ServiceKey(portId, useTcp, useUdp);
                            ports = new List<int>();

                        }

                        //add port number to ports list
                        ports.Add(portNumber);

                    }

                    //add last one
                    multiApps.Add(serviceKey.AppNumber, new MultiPortApp(serviceKey, ports));

                    //remove first one
                    multiApps.Remove(0);
                }
            }

            return multiApps;
        }
    }
}
