/*
 * Builds preview NetObject strings, one method per report kind, each pairing a sample value with
 * the filter of a top flow source. GetTopNetflowSourceID is the shared step: it runs the query
 * from BuildTopNetflowSourceQuery, which narrows enabled sources by the limitation's interface or
 * node ids made numeric by ToNumericId, and wraps the single InterfaceID found in an
 * InterfaceFilter. Most methods append that filter's FilterID after a semicolon. Methods that also
 * read sample data open a new connection per query, and when a sample lookup finds nothing a fixed
 * fallback is substituted.
 */
using System;

namespace ValteMex.Netflow.Web.DAL {
    using System.Data.SqlClient;
    using System;
    using System.Data;
    using System.Globalization;
    using Orion.Common;
    using Orion.Web;
    using Reporting;
    using Utility;
    using Orion.Web.UI;
    using ValteMex.Logging;
    using ValteMex.Netflow.Reporting.Common.Filters;
    using ValteMex.Netflow.Web.Reporting.Filters;
    using FiltersNameProvider = ValteMex.Netflow.Reporting.Filters.FiltersNameProvider;
    using ValteMex.Netflow.Strings;
    using System.Text;
    internal class PreviewDAL {
        /// <summary>
        /// Looks for a current CBQoS policy: its EndDate equals the fixed value in the query, and
        /// it has stats at the latest StartDate in the whole cbQoSStats table. A hit yields
        /// CCM:&lt;CMID&gt;;I:&lt;InterfaceID&gt;; with no row it falls back to CCM:1 plus the top
        /// source's FilterID, so the source query runs only in that case.
        /// </summary>
        public static string GetPreviewCBQoS(Limitation viewLim) {
            string query =
                @"SELECT TOP 1 InterfaceID, CMID 
                            FROM cbQoSPolicy P JOIN cbQoSStats s ON p.PolicyID=s.PolicyID
                            WHERE p.EndDate=CONVERT(datetime,'01.01.9999',104) 
	                            AND s.StartDate = (SELECT MAX(StartDate) FROM cbQoSStats)";
            SqlCommand cmd = SqlHelper.GetTextCommand(query);
            using (IDataReader reader = SqlHelper.ExecuteReader(cmd)) {
                if (reader.Read()) {
                    return String.Format("CCM:{0};I:{1}", reader["CMID"], reader["InterfaceID"]);
                } else {
                    return String.Format("CCM:1;{0}", GetTopNetflowSourceID(viewLim).FilterID);
                }
            }
        }
        /// <summary>
        /// These fixed-value previews differ only in prefix and sample value; the only part taken
        /// from the database is the top source's FilterID.
        /// </summary>
        public static string GetPreviewApplication(Limitation viewLim) {
            return "NA:80;" + GetTopNetflowSourceID(viewLim).FilterID;
        }
        /// <summary>
        /// Takes one source and destination pair seen on the top source's interface, read from the
        /// per-node NetflowDetail view; for example, node 7 queries NetflowDetail_7.
        /// </summary>
        public static string GetPreviewConversation(Limitation viewLim) {
            var filter = GetTopNetflowSourceID(viewLim);
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection()) {
                using (SqlCommand cmd = new SqlCommand()) {
                    cmd.Connection = connection;
                    // The IF EXISTS guard runs the select only when that view exists; otherwise
                    // the batch returns no result set, Read returns false, and the fallback pair
                    // set below is kept.
                    var query = String.Format(@"
IF EXISTS (select * from dbo.sysobjects where id = OBJECT_ID(N'[dbo].NetflowDetail_{0}') AND OBJECTPROPERTY(id, N'IsView') = 1) 
BEGIN --Exists
    SELECT TOP 1 SourceIPSort, DestIPSort FROM NetflowDetail_{0}
    WHERE InterfaceIDRx = @Interface OR InterfaceIDTx = @Interface
END", filter.NodeID);
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@Interface", filter.InterfaceID);
                    // Fallback values kept when no row is read; they are numbers, matching the
                    // Int64 columns read below.
                    long source = 127000000001, destination = 127000000002;
                    using (SqlDataReader preResult = cmd.ExecuteReader()) {
                        if (preResult != null) {
                            using (SqlDataReader reader = preResult) {
                                if (reader.Read()) {
                                    source = reader.GetInt64(reader.GetOrdinal("SourceIPSort"));
                                    destination = reader.GetInt64(reader.GetOrdinal("DestIPSort"));
                                }
                            }
                        }
                    }
                    // Result shape: NC:<source>-<destination>;<FilterID>.
                    return String.Format("NC:{0}-{1};{2}", source, destination, filter.FilterID);
                }
            }
        }

        /// <summary>
        /// No lookup is made; the group pair is always 1-2.
        /// </summary>
        public static string GetPreviewIPGroupsConversation(Limitation viewLim) {
            var filter = GetTopNetflowSourceID(viewLim);
            return String.Format("NGC:{0}-{1};{2}", 1, 2, filter.FilterID);
        }

        public static string GetPreviewCountry(Limitation viewLim) {
            var filter = GetTopNetflowSourceID(viewLim);
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection()) {
                using (SqlCommand cmd = new SqlCommand()) {
                    cmd.Connection = connection;
                    // Takes the country code stored before DNS for the address whose post-DNS
                    // cache entry expires last; if no row comes back, ExecuteScalar returns null
                    // and -- is used.
                    cmd.CommandText = @"SELECT CountryCode FROM FlowCorrelationPreDNS
                                        WHERE FlowCorrelationPreDNS.IPAddressSort = 
                                        (SELECT TOP 1 IPAddressSort FROM FlowCorrelationPostDNS
                                        ORDER BY CacheExpiration DESC)";
                    return String.Format("NL1:{0};{1}", cmd.ExecuteScalar() ?? "--", filter.FilterID);
                }
            }
        }

        public static string GetPreviewDomain(Limitation viewLim) {
            var filter = GetTopNetflowSourceID(viewLim);
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection()) {
                using (SqlCommand cmd = new SqlCommand()) {
                    cmd.Connection = connection;
                    // Only rows with a non-blank Domain count, newest expiry first; with none,
                    // No.Data is used.
                    cmd.CommandText = @"SELECT TOP 1 Domain FROM FlowCorrelationPostDNS WHERE ltrim(Domain)<>'' ORDER BY CacheExpiration DESC";
                    return String.Format("ND:{0};{1}", cmd.ExecuteScalar() ?? "No.Data", filter.FilterID);
                }
            }
        }
        public static string GetPreviewEndpoint(Limitation viewLim) {
            var filter = GetTopNetflowSourceID(viewLim);
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection()) {
                using (SqlCommand cmd = new SqlCommand()) {
                    cmd.Connection = connection;
                    // Same existence guard as the conversation preview, but only the destination
                    // is read; with no view or no row, ExecuteScalar returns null and the fixed
                    // fallback is used.
                    var query = String.Format(@"
IF EXISTS (select * from dbo.sysobjects where id = OBJECT_ID(N'[dbo].NetflowDetail_{0}') AND OBJECTPROPERTY(id, N'IsView') = 1) 
BEGIN --Exists
    SELECT TOP 1 DestIPSort FROM NetflowDetail_{0}
    WHERE InterfaceIDRx = @Interface OR InterfaceIDTx = @Interface
END", filter.NodeID);
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@Interface", filter.InterfaceID);
                    return String.Format("NE:{0};{1}", cmd.ExecuteScalar() ?? "127000000001", filter.FilterID);
                }
            }
        }
        public static string GetPreviewInterface(Limitation viewLim) {
            return String.Format("N{0}", GetTopNetflowSourceID(viewLim).FilterID);
        }
        public static string GetPreviewNode(Limitation viewLim) {
            // Unlike the other previews, this one uses the filter's NodeID, not its FilterID.
            return String.Format("NN:{0}", GetTopNetflowSourceID(viewLim).NodeID);
        }
        public static string GetPreviewProtocol(Limitation viewLim) {
            return String.Format("NP:6;{0}", GetTopNetflowSourceID(viewLim).FilterID);
        }
        public static string GetPreviewAutonomous(Limitation viewLim) {
            return String.Format("NS:11;{0}", GetTopNetflowSourceID(viewLim).FilterID);
        }
        public static string GetPreviewASConv(Limitation viewLim) {
            return String.Format("NSC:11-12;{0}", GetTopNetflowSourceID(viewLim).FilterID);
        }
        public static string GetPreviewIPAddressGroup(Limitation viewLim) {
            var filter = GetTopNetflowSourceID(viewLim);
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection()) {
                using (SqlCommand cmd = new SqlCommand()) {
                    cmd.Connection = connection;
                    // With no ORDER BY, which group comes first is up to SQL Server; with no
                    // groups the scalar is null and formats as empty text, giving NG:;<FilterID>.
                    cmd.CommandText = "SELECT TOP 1 IPAddressGroupID FROM IPAddressGroups ";
                    return String.Format("NG:{0};{1}", cmd.ExecuteScalar(), filter.FilterID);
                }
            }
        }
        public static string GetPreviewTypeOfService(Limitation viewLim) {
            return String.Format("NTS:1;{0}", GetTopNetflowSourceID(viewLim).FilterID);
        }

        /// <summary>
        /// Runs the top-source query and wraps the single InterfaceID it returns in an
        /// InterfaceFilter built from I:&lt;id&gt;. If no source matches, the scalar is null and
        /// the text is just I:. Any exception is logged at debug level and the request is passed to
        /// the error page; sourceFilter then stays null and is returned as such.
        /// </summary>
        private static InterfaceFilter GetTopNetflowSourceID(Limitation viewLim) {
           
            InterfaceFilter sourceFilter = null;
            try {
                using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection()) {
                    using (SqlCommand cmd = new SqlCommand()) {
                        cmd.Connection = connection;
                        cmd.CommandText = BuildTopNetflowSourceQuery(viewLim);
                        object netObject = cmd.ExecuteScalar();
                        sourceFilter = new InterfaceFilter(
                            "I:" + netObject,
                            FiltersNameProvider.Instance
                            );
                    }
                }
            }
            catch (Exception ex) {
                new Log().Debug(ex);
                OrionErrorPageBase.TransferToErrorPage(System.Web.HttpContext.Current, new ErrorInspectorDetails {
                    Error = new Exception(Resources.NTALIBCODE_VB0_4), 
                    Title = Resources.NTALIBCODE_VB0_6, 
                    HtmlHelpfulHints = Resources.NTALIBCODE_VB0_5 
                });
            }
            return sourceFilter;
        }

        private static string BuildTopNetflowSourceQuery(Limitation viewLim) {
            // Both arrays start empty, so with no limitation or another table type the query falls
            // through to all enabled sources.
            string[] nodes = new string[0];
            string[] interfaces = new string[0];

            if ((viewLim != null) && (viewLim.Type.TableName.Equals("Nodes"))) {
                
                string[] dummySources = viewLim.GetNetObjectIDs();
                nodes = new string[dummySources.Length];
                for (int i = 0; i < dummySources.Length; i++) {
                    // Drops the first two characters of each NetObject id and keeps the rest as a
                    // number; for example, an id like N:12 gives 12.
                    nodes[i] = ToNumericId(dummySources[i].Substring(2));
                }
            }
            else if ((viewLim != null) && (viewLim.Type.TableName.Equals("Interfaces"))) {
                string[] dummySources = viewLim.GetNetObjectIDs();
                interfaces = new string[dummySources.Length];
                for (int i = 0; i < dummySources.Length; i++) {
                    interfaces[i] = ToNumericId(dummySources[i].Substring(2));
                }
            }
            var sb = new StringBuilder();
            sb.Append("SELECT TOP 1 NetflowSources.InterfaceID FROM NetflowSources ");
            // Interface ids are checked first, but only one of the two arrays is ever filled. The
            // interface case filters NetflowSources directly, while the node case joins Interfaces
            // to match on NodeID. Every branch keeps only enabled sources.
            if (interfaces.Length > 0) {
                sb.AppendFormat(" WHERE InterfaceID IN ({0}) ", string.Join(",", interfaces));
                sb.Append(" AND NetflowSources.Enabled=1 ");
            }
            else if (nodes.Length > 0) {
                sb.Append(" INNER JOIN Interfaces ON NetflowSources.InterfaceID = Interfaces.InterfaceID ");
                sb.AppendFormat(" WHERE Interfaces.NodeID IN ({0}) ", string.Join(",", nodes));
                sb.Append(" AND NetflowSources.Enabled=1 ");
            } else {
                sb.Append(" WHERE NetflowSources.Enabled=1 ");
            }
            // Latest LastTime first, so TOP 1 picks the source with the most recent LastTime.
            sb.Append(" ORDER BY NetflowSources.LastTime DESC ");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the id re-rendered as an invariant-culture integer, or the SQL literal NULL when
        /// it does not parse. For example, 42 stays 42 and abc becomes NULL, which matches no row
        /// inside IN.
        /// </summary>
        private static string ToNumericId(string id) {
            int value;
            return int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                ? value.ToString(CultureInfo.InvariantCulture)
                : "NULL";
        }
    }
}
