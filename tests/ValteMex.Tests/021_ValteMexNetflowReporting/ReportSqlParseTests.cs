/*
 * Parses the SQL that reporting DALs build with the ScriptDom T-SQL parser, then parses each
 * dynamic command the batch runs. It fails on any syntax error or on any column qualifier that
 * names no table in scope. The builders are protected, so Build calls them by reflection.
 * SqlWalker rebuilds each @cmd from its SET statements and collects qualifiers, and
 * AssertParsesAndBinds feeds the gathered commands back through the parser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.DAL;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;
using ValteMex.Tests.ReportingFilters;
using Xunit;

namespace ValteMex.Tests.Reporting
{
    /// <summary>
    /// The built SQL as SQL Server reads it: parsed with Microsoft's T-SQL parser, with every dynamic @cmd too.
    /// </summary>
    public class ReportSqlParseTests
    {
        private const string Period = "TD:2020-01-01T10:00:00~2020-01-01T11:00:00,15,True,False";

        [Theory]
        [InlineData(typeof(CountriesDAL), "L1:US", "US", true, true)]
        [InlineData(typeof(DomainsDAL), "D:example.com", "example.com", true, true)]
        [InlineData(typeof(IPGroupsDAL), "G:3", 3, true, true)]
        [InlineData(typeof(CountriesDAL), "L1:US", "US", false, false)]
        public void NativeFilterReports_ParseAndNameTheirTables(Type dalType, string filter, object id, bool tx, bool rx)
        {
            var dal = (ReportingDALBase)Activator.CreateInstance(dalType);
            // The ID joins node 12, the filter under test and the period with ';'.
            IFilterCollection filters = new UniversalFilterCollection("N:12;" + filter + ";" + Period, FiltersTests.NameProvider, FiltersParser.Instance);

            AssertParsesAndBinds(Build(dal, "BuildTopQuery", filters, 10, tx, rx, null, false, null));
            // The detail query gets the filter's own value as its only key: an int for groups and
            // a string otherwise.
            AssertParsesAndBinds(Build(dal, "BuildDetailQuery", filters, false, tx, rx, new ArrayList { id }, null));
        }

        [Theory]
        [InlineData(typeof(TransferredDataDAL), "N:12", "TransferredDataType=Bytes;ReturnAsTransferred=true", null)]
        [InlineData(typeof(TransferredDataDAL), "N:12", "TransferredDataType=Packets;ReturnAsTransferred=false", "Received")]
        [InlineData(typeof(ConversationTotalBytesDAL), "C:10.0.0.1-10.0.0.2", "ConversationType=1", null)]
        [InlineData(typeof(ConversationTotalBytesDAL), "C:10.0.0.1-10.0.0.2", "ConversationType=1", "10000000001")]
        public void TotalReports_ParseWithAndWithoutATopKey(Type dalType, string filter, string arguments, string topKey)
        {
            var dal = (ReportingDALBase)Activator.CreateInstance(dalType);
            IFilterCollection filters = new UniversalFilterCollection(filter + ";" + Period, FiltersTests.NameProvider, FiltersParser.Instance);
            var args = arguments.Split(';').ToDictionary(a => a.Split('=')[0], a => a.Split('=')[1]);

            AssertParsesAndBinds(Build(dal, "BuildTopQuery", filters, 0, true, true, args, false, topKey));
        }

        /// <summary>An account without limitations, in place of the service's security context.</summary>
        private class NoLimitations : ILimitationsFilterBuilder
        {
            public string GetLimitationsFilter() { return string.Empty; }
        }

        [Fact]
        public void SearchEndpoints_TakesTheTextAsAParameter()
        {
            // The limitations builder is static and shared, so it is saved and put back in
            // finally, even when the build throws.
            ILimitationsFilterBuilder limitations = SqlTemplates.LimitationsFilterBuilder;
            SqlTemplates.LimitationsFilterBuilder = new NoLimitations();
            string sql;
            try
            {
                sql = new SearchEndpointsActionDAL().BuildSearchEndpointsQuery("Hostname", 10, new TimePeriodDbFilter(Period), true);
            }
            finally
            {
                SqlTemplates.LimitationsFilterBuilder = limitations;
            }

            // The '*' wildcard becomes '%' and the quote is left as is, because the text travels
            // as a parameter value and is not spliced into the query text.
            Assert.Equal("o'hara%", SearchEndpointsActionDAL.GetPatternParameter("o'hara*").Value);
            Assert.Contains("WHERE Hostname LIKE @Pattern", sql);
            Assert.Contains("EXEC sp_executesql @cmd, N'@Pattern nvarchar(4000)', @Pattern", sql);
            AssertParsesAndBinds(sql);
        }

        private static string Build(ReportingDALBase dal, string method, params object[] args)
        {
            // Lookup is by name on ReportingDALBase, among non-public instance members only. An
            // overload with the same name would make GetMethod throw AmbiguousMatchException.
            return (string)typeof(ReportingDALBase).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dal, args);
        }

        private static void AssertParsesAndBinds(string sql)
        {
            var walker = new SqlWalker();
            var units = new List<string> { sql };
            // units grows during the loop. The pass over the batch appends its @cmd texts, and
            // later passes parse them. Commands found inside those texts are not queued again.
            for (int i = 0; i < units.Count; i++)
            {
                IList<ParseError> errors;
                // The true argument turns quoted identifiers on, so double-quoted text parses as a
                // name.
                TSqlFragment fragment = new TSql160Parser(true).Parse(new StringReader(units[i]), out errors);
                Assert.True(errors.Count == 0, string.Join("; ", errors.Select(e => e.Line + ": " + e.Message)) + "\n" + units[i]);
                fragment.Accept(walker);
                if (i == 0)
                    units.AddRange(walker.Commands);
            }
            // One walker serves every unit, so this check covers the qualifiers in the batch and
            // in each dynamic command.
            Assert.Empty(walker.Unbound);
        }

        /// <summary>
        /// Gathers each dynamic @cmd that the batch runs (with the view name and hint as its loop sets them), and each
        /// column qualifier that names no table of its own query or of an enclosing one.
        /// </summary>
        private class SqlWalker : TSqlFragmentVisitor
        {
            /// <summary>
            /// Holds one name set per open query, innermost on top. A qualifier that matches any
            /// level resolves, so a correlated subquery can use outer tables.
            /// </summary>
            private readonly Stack<HashSet<string>> _scopes = new Stack<HashSet<string>>();
            private string _cmd = string.Empty;
            public readonly List<string> Commands = new List<string>();
            public readonly List<string> Unbound = new List<string>();

            public override void ExplicitVisit(QuerySpecification node)
            {
                var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // Names come from FROM before the children are visited, so SELECT, WHERE and
                // subqueries all see them. A query with no FROM pushes an empty set, and popping
                // on exit keeps sibling queries apart.
                foreach (TableReference table in node.FromClause == null ? new List<TableReference>() : node.FromClause.TableReferences)
                    Declare(table, names);
                _scopes.Push(names);
                base.ExplicitVisit(node);
                _scopes.Pop();
            }

            public override void Visit(ColumnReferenceExpression node)
            {
                IList<Identifier> ids = node.MultiPartIdentifier == null ? new List<Identifier>() : node.MultiPartIdentifier.Identifiers;
                // The qualifier is the part just before the column: "c" for c.Low, "T" for
                // dbo.T.Col. Single-part names are not checked, matching ignores case, and outside
                // any query nothing matches.
                if (ids.Count > 1 && !_scopes.Any(s => s.Contains(ids[ids.Count - 2].Value)))
                    Unbound.Add(string.Join(".", ids.Select(i => i.Value)));
            }

            public override void Visit(SetVariableStatement node)
            {
                if (node.Variable.Name == "@cmd")
                    _cmd = Eval(node.Expression);
            }

            public override void Visit(ExecuteStatement node)
            {
                // Every EXEC records the @cmd text current at that point. A loop that resets @cmd
                // and executes it several times therefore adds each version, and an EXEC before
                // any SET adds nothing.
                if (_cmd.Length > 0)
                    Commands.Add(_cmd);
            }

            private string Eval(ScalarExpression expression)
            {
                switch (expression)
                {
                    case BinaryExpression sum: return Eval(sum.FirstExpression) + Eval(sum.SecondExpression);
                    case StringLiteral text: return text.Value;
                    // @cmd yields the text built so far, @TableName yields a fixed summary view
                    // name, and any other variable yields the table hint. An expression of any
                    // other kind fails the cast and throws.
                    default: return ((VariableReference)expression).Name == "@cmd" ? _cmd : ((VariableReference)expression).Name == "@TableName" ? "NetFlowSummary1" : " WITH (NOLOCK) ";
                }
            }

            private static void Declare(TableReference table, HashSet<string> names)
            {
                switch (table)
                {
                    case JoinTableReference join: Declare(join.FirstTableReference, names); Declare(join.SecondTableReference, names); break;
                    // This case must come before the next one. NamedTableReference derives from
                    // TableReferenceWithAlias, so without this case an unaliased table would reach
                    // Alias.Value while Alias is null.
                    case NamedTableReference named when named.Alias == null: names.Add(named.SchemaObject.BaseIdentifier.Value); break;
                    // An aliased table or derived table declares only its alias; references of
                    // other kinds declare nothing.
                    case TableReferenceWithAlias aliased: names.Add(aliased.Alias.Value); break;
                }
            }
        }
    }
}
