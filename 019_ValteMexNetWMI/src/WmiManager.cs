/*
 * Gives callers a simple entry point for opening WMI connections and running queries, and passes
 * all connection work to a WmiConnectionBuilder. Query opens or reuses a connection and hands a
 * non-owning copy of it to a new WmiDataReader, which runs the query at once. WMI exceptions pass
 * through without being logged, while any other failure is logged with the request text and then
 * rethrown.
 */
using System;
using System.Data;
using System.Net;
using System.Text.RegularExpressions;
using ValteMex.Logging;

namespace ValteMex.Net.WMI
{
    public class WmiManager : IWmiManager
    {
        // http://msdn.microsoft.com/library/en-us/wmisdk/wmi/connecting_to_wmi_remotely_with_vbscript.asp
        private static readonly Regex invalidCharsRegex = new Regex(@"[^\w\\]", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Log log = new Log();

        /// <summary>
        /// Protected so that a subclass can supply a builder with overridden connection steps.
        /// </summary>
        protected WmiConnectionBuilder connectionBuilder = new WmiConnectionBuilder();

        public WmiManager()
        {
        }

        private WmiConnection OpenConnection(string targetComputer, string rootNamespace, NetworkCredential credentials, bool autoCorrectedServerAddress)
        {
            return connectionBuilder.OpenConnection(targetComputer, rootNamespace, credentials, autoCorrectedServerAddress);
        }

        public WmiConnection OpenConnection(string targetComputer, string rootNamespace, NetworkCredential credentials)
        {
            // This overload always turns the IPv4 trailing-dot correction on, whatever the
            // configuration setting says.
            return OpenConnection(targetComputer, rootNamespace, credentials, true);
        }

        public WmiConnection OpenConnection(WmiRequest request)
        {
            return OpenConnection(request.TargetComputer, request.RootNamespace, request.Credential, request.AutoCorrectRDNSInconsistency);
        }

        public IDataReader Query(WmiRequest request)
        {
            try
            {
                // The using block disposes this owning connection once the reader is built, which
                // lowers the active connection count; the reader's copy shares the same scope but,
                // since it is not the owner, leaves the counter alone.
                using (var connection = OpenConnection(request.TargetComputer, request.RootNamespace, request.Credential, request.AutoCorrectRDNSInconsistency))
                {
                    // Create WmiReader which will take ownership of the connection
                    return new WmiDataReader(connection.GetShallowCopy(), request);
                }
            }
            catch (WmiExceptionBase)
            {
                throw;
            }
            catch (Exception e)
            {
                log.ErrorFormat("WmiManager.Query request:{0} exception:{1}", request.ToString(), e.ToString());
                throw;
            }
        }

        public IDataReader Query(WmiRequest request, WmiConnection wmiCon)
        {
            try
            {
                // Connects only if the scope is not yet connected; the caller keeps ownership of
                // wmiCon.
                connectionBuilder.OpenConnection(wmiCon);

                // Create WmiReader which will take ownership of the connection
                return new WmiDataReader(wmiCon.GetShallowCopy(), request);
            }
            catch (WmiExceptionBase)
            {
                throw;
            }
            catch (Exception e)
            {
                log.ErrorFormat("WmiManager.Query request:{0} exception:{1}", request.ToString(), e.ToString());
                throw;
            }
        }

    }
}
