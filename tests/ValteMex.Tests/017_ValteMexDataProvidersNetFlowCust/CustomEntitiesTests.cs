/*
 * Builds SWQL select statements by hand and checks how SwqlToCustomEntityInfoGenerator.Inspect
 * reads their entity and arguments and which statement shapes it refuses. Also checks the errors
 * NetFlowCustomEntitiesProvider raises for bad entities or filters.
 */
using System;
using System.Linq;
using ValteMex.Data.Providers.NetFlow;
using ValteMex.Data.Query;
using ValteMex.Data.SWQL.AST;
using Xunit;

namespace ValteMex.Tests.NetFlowCustomEntities
{
    public class CustomEntitiesTests
    {
        /// <summary>
        /// Each argument is split at its first equals sign only, so filter=NSF:N:12 keeps its
        /// colons and a value may itself contain =. An argument with no = at all makes a[1] throw
        /// IndexOutOfRangeException. Every value becomes a constant parameter of the entity
        /// reference.
        /// </summary>
        private static SelectStatement Select(string entity, params string[] arguments)
        {
            var args = arguments.Select(a => a.Split(new[] { '=' }, 2))
                .Select(a => new ParameterValueExpression(a[0], new ConstantExpression(a[1]))).ToList();
            return new SelectStatement(new FromClause(new SourceExpression(new EntityRef(new Table(entity), args))));
        }

        [Fact]
        public void Inspect_ReadsTheEntityAndItsArguments()
        {
            // Names match without regard to case, as filter and tx show. Limit parses to 10,
            // TopKeys splits at the comma into 6 and 17, the booleans come from true and false,
            // and the unknown StartTime lands in CustomArguments as text.
            var info = SwqlToCustomEntityInfoGenerator.Inspect(Select("NTA.ProtocolsDetail",
                "filter=NSF:N:12", "Limit=10", "TopKeys=6,17", "Absolute=true", "RX=false", "tx=true", "TopKey=6", "StartTime=2020-01-01"));

            Assert.Equal("NTA.ProtocolsDetail", info.Entity.Table.FullName);
            Assert.Equal("NSF:N:12", info.Arguments.Filter);
            Assert.Equal(10, info.Arguments.Limit);
            Assert.Equal(new object[] { "6", "17" }, info.Arguments.TopKeys.ToArray());
            Assert.True(info.Arguments.Absolute && info.Arguments.Tx && !info.Arguments.Rx);
            Assert.Equal("6", info.Arguments.TopKeyString);
            Assert.Equal("2020-01-01", info.Arguments.CustomArguments["StartTime"]);
        }

        [Fact]
        public void Inspect_RefusesWhatAnEntityCannotHonour()
        {
            // Each statement below breaks one rule: a TOP clause, a WHERE condition, an ORDER BY
            // item, a second source, and a parameter in place of a constant value.
            var top = Select("NTA.ProtocolsTop");
            top.Top = new TopExpression { Count = 5 };
            var where = Select("NTA.ProtocolsTop");
            where.Where.Condition = new ConstantExpression("1");
            var orderBy = Select("NTA.ProtocolsTop");
            orderBy.OrderBy.Items.Add(new ConstantExpression("1"));
            var twoSources = Select("NTA.ProtocolsTop");
            twoSources.From.Sources.Add(twoSources.From.Sources[0]);
            var parameter = new SelectStatement(new FromClause(new SourceExpression(new EntityRef(new Table("NTA.ProtocolsTop"),
                new[] { new ParameterValueExpression("Limit", new ParameterValueExpression("p", null)) }))));

            // Each shape has its own exception type; Limit=ten fails to parse as a number, and a
            // name given twice is an argument error.
            Assert.Throws<NotSupportedException>(() => SwqlToCustomEntityInfoGenerator.Inspect(top));
            Assert.Throws<InvalidOperationException>(() => SwqlToCustomEntityInfoGenerator.Inspect(where));
            Assert.Throws<NotImplementedException>(() => SwqlToCustomEntityInfoGenerator.Inspect(orderBy));
            Assert.Throws<InvalidOperationException>(() => SwqlToCustomEntityInfoGenerator.Inspect(twoSources));
            Assert.Throws<InvalidOperationException>(() => SwqlToCustomEntityInfoGenerator.Inspect(parameter));
            Assert.Throws<FormatException>(() => SwqlToCustomEntityInfoGenerator.Inspect(Select("NTA.ProtocolsTop", "Limit=ten")));
            Assert.Throws<ArgumentException>(() => SwqlToCustomEntityInfoGenerator.Inspect(Select("NTA.ProtocolsTop", "X=1", "X=2")));
        }

        /// <summary>
        /// A filter that is not an NSF id, a missing filter, and an unknown entity class each end
        /// in InvalidOperationException with the message shown.
        /// </summary>
        [Theory]
        [InlineData("NTA.ProtocolsDetail", "Filter=A:80", "Only NSF filter ID is supported.")]
        [InlineData("NTA.ProtocolsDetail", "Limit=5", "Filters has to be specified for Custom Reporting Entity!")]
        [InlineData("NTA.NoSuchEntity", "Filter=NSF:N:12", "Class for custom entity: 'NTA.NoSuchEntity' doesn't exists.")]
        public void CreateRelation_BadEntityOrFilter_Throws(string entity, string argument, string message)
        {
            // Initialize accepts null for both of its arguments on these paths.
            var provider = new NetFlowCustomEntitiesProvider();
            provider.Initialize(null, null);

            // ToList enumerates the relation, so an error raised only during enumeration still
            // happens inside the lambda.
            var error = Assert.Throws<InvalidOperationException>(() =>
                provider.CreateRelation(Select(entity, argument), new[] { new FieldMetadata("P.TotalBytes") }).ToList());
            Assert.Equal(message, error.Message);
        }

        [Fact]
        public void Provider_RegistersTheEntityClasses()
        {
            var provider = new NetFlowCustomEntitiesProvider();
            provider.Initialize(null, null);

            // The entity name is accepted, and a column request for it is answered with this
            // error.
            Assert.Equal("Not expecting to retrieve properties",
                Assert.Throws<InvalidOperationException>(() => provider.GetEntityColumns("NTA.UniqueVisitorsTop").ToList()).Message);
        }
    }
}
