/*
 * Builds SQL conditions that limit report rows to the nodes and interfaces the current user may
 * see. The user's limitations are read from the current QueryExecutionContext items under a key
 * made from the caller's identity name, and each one is turned into an IN-subquery clause. If that
 * entry is missing or is not a List of Limitation, an exception is thrown instead of returning an
 * unrestricted filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ValteMex.Logging;
using System.Data.SqlClient;
using ValteMex.Orion.Web;
using ValteMex.Data.Query;

namespace ValteMex.Netflow.Reporting
{
    class LimitationsFilterBuilder : ILimitationsFilterBuilder
    {
        private static Log log = new Log();

        /// <summary>
        /// Result layout is " {interface clauses} {node clauses} ". Every clause starts with AND,
        /// so the text can be appended after an existing WHERE. Limitations on other tables are
        /// skipped. With no limitations the result is only spaces; with one Nodes limitation it is
        /// "   AND Nodes.NodeID IN (...) ".
        /// </summary>
        public string GetLimitationsFilter()
        {
            List<Limitation> limitations = this.GetLimitationsForCurrentUser();
            String format = " {0} {1} ";
            String nodeWhereClause = String.Empty;
            String interfaceWhereClause = String.Empty;

            foreach (Limitation limitation in limitations)
            {
                if (limitation.Type.TableName.Equals("Nodes", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Several limitations of the same table are joined with AND, so a node must
                    // satisfy all of their WHERE clauses.
                    nodeWhereClause += String.Format(" AND Nodes.NodeID IN (SELECT NodeID FROM {0} WITH(nolock) \r\n                                                                  WHERE {1})", limitation.Type.TableName, limitation.WhereClause);
                }
                else if (limitation.Type.TableName.Equals("Interfaces", StringComparison.InvariantCultureIgnoreCase))
                {
                    interfaceWhereClause += String.Format(" AND Interfaces.InterfaceID IN (SELECT InterfaceID FROM Interfaces WITH(nolock) \r\n                                                                            WHERE {0})", limitation.WhereClause);
                }
            }

            return String.Format(format, interfaceWhereClause, nodeWhereClause);
        }

        private List<Limitation> GetLimitationsForCurrentUser()
        {
            List<Limitation> limitations = null;
            // The name comes from the WCF ServiceSecurityContext, so this must run inside a
            // service call that has a security context.
            string currentUser = System.ServiceModel.ServiceSecurityContext.Current.PrimaryIdentity.Name;
            log.Debug("Getting limitations for user: " + currentUser);
            string key = "OrionAccountLimitationsAddon.Limitations." + currentUser;
                
            object limitationsForCurrentUser = null;
            // A value stored under the key that is not a List of Limitation becomes null through
            // the as cast and is then reported as not found.
            if (((IDictionary<string, object>)QueryExecutionContext.Current.Items).TryGetValue(key, out limitationsForCurrentUser))
            {
                limitations = limitationsForCurrentUser as List<Limitation>;
            }

            if (limitations != null)
            {
                log.Debug("Count of found limitations: " + limitations.Count);
                return limitations;
            }
            else
            {
                throw new System.InvalidOperationException("Limitations for current user: " + currentUser + " was not found in current QueryExecutionContext.");
            }
        }
    }

}
