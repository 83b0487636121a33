/*
 * Turns an application filter into a parenthesized SQL WHERE fragment that matches flows by port
 * and, for inclusive filters, by protocol. Each entry in filter.Applications is parsed into an
 * ApplicationID. A port of -1 produces a test for source or destination ports that no enabled
 * NetFlowApps row maps for the flow's protocol. Any other port is compared against SourcePort and
 * DestPort. Inclusive filters join the per-application groups with OR and use = tests. Exclusive
 * filters join them with AND and use <> tests.
 */
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Common;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal class ApplicationFilterSqlProvider : FilterSqlProviderBase<ApplicationFilter>
    {
        protected override string InternalGetSqlWhere(ApplicationFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            // The same operator joins whole application groups and the source/destination pair
            // inside each group. For inclusive port 80 TCP the fragment is roughly " (
            // ((SourcePort = 80 OR DestPort = 80 )AND (Protocol = 6)) ) ". The exclusive form
            // reads "SourcePort <> 80 AND DestPort <> 80" with no protocol part. An empty list
            // yields only the bare outer parentheses.
            string unionOperator = filter.IsExclusive ? " AND " : " OR ";
            string operatorType = filter.IsExclusive ? " <> " : " = ";
            string prefix = string.Empty;
            StringBuilder applicationWhereClause = new StringBuilder();
            ApplicationID applicationID;

            applicationWhereClause.Append(" ( ");
            foreach (string application in filter.Applications)
            {
                applicationID = new ApplicationID(application);

                applicationWhereClause.AppendFormat("{0}(", prefix);
                // In the subquery, a TCP or UDP flag multiplied by 6 or 17 equals Protocol when
                // that flag is 1 and the flow uses that protocol. An exclusive filter negates the
                // whole test with NOT.
                if (applicationID.Port == -1)
                {
                    // port == -1 denotes port range ("Other" application) - port doesn't equal any of NetFlowApps ports
                    applicationWhereClause.Append(filter.IsExclusive ? "NOT (" : "(");
                    applicationWhereClause.Append(
                        "(SourcePort<>0 AND NOT EXISTS(SELECT TOP 1 MapTo FROM NetFlowApps WHERE Enabled=1 AND MapTo=SourcePort AND ((TCP * 6=Protocol) OR (UDP*17=Protocol)) )) ");
                    applicationWhereClause.Append(" OR ");
                    applicationWhereClause.AppendFormat(
                        "(DestPort<>0 AND NOT EXISTS(SELECT TOP 1 MapTo FROM NetFlowApps WHERE Enabled=1 AND MapTo=DestPort AND ((TCP * 6=Protocol) OR (UDP*17=Protocol)) )) ");
                    applicationWhereClause.Append(")");
                }
                else
                {
                    applicationWhereClause.Append(@"(");
                    applicationWhereClause.AppendFormat("SourcePort {0} {1} ", operatorType, applicationID.Port);
                    applicationWhereClause.AppendFormat("{0} DestPort {1} {2} ", unionOperator, operatorType, applicationID.Port);
                    applicationWhereClause.Append(@")");

                    // Only inclusive filters restrict the protocol. An exclusive filter therefore
                    // rejects the port whatever its protocol.
                    if (!filter.IsExclusive)
                    {
                        if (applicationID.TCP && applicationID.UDP)
                        {
                            applicationWhereClause.Append(@"AND (Protocol = 6 OR Protocol = 17)");
                        }
                        else if (applicationID.TCP)
                        {
                            applicationWhereClause.AppendFormat(@"AND (Protocol = 6)");
                        }
                        else if (applicationID.UDP)
                        {
                            applicationWhereClause.AppendFormat(@"AND (Protocol = 17)");
                        }
                        else
                        {
                            // This check runs only for inclusive filters. Exclusive entries with
                            // neither flag set are accepted without error.
                            throw new System.ArgumentException("Application must have valid protocol");
                        }
                    }
                }
                applicationWhereClause.Append(")");
                // Every group after the first is preceded by the union operator.
                prefix = unionOperator;
            }
            applicationWhereClause.Append( @" ) ");
            return applicationWhereClause.ToString();
        }
    }
}
