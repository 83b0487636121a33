/*
 * Checks that query conditions become a SWIS filter string and back. Valid conditions are joined
 * with AND inside brackets after the entity name. Invalid ones are left out and get an Error text.
 * GetConditions reads the string back into conditions.
 */
using System.Linq;
using ValteMex.Orion.Web.Containers;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class DynamicQueryHelperTests
    {
        private static DynamicQueryCondition Condition(string name, string type, DynamicQueryOperator op, string value)
        {
            return new DynamicQueryCondition { Property = new EntityProperty { Name = name, Type = type, EntityName = "Orion.Nodes" }, Operator = op, Value = value };
        }

        [Fact]
        public void FilterDefinition_SkipsInvalidAndReadsBack()
        {
            var bad = Condition("CPULoad", "System.Int32", DynamicQueryOperator.Less, "abc");
            // The middle condition, a non-number for an Int32, is dropped from the filter while
            // the filter itself is still built.
            string filter = DynamicQueryHelper.GetFilterDefinition("Orion.Nodes", new[]
            {
                Condition("Caption", "System.String", DynamicQueryOperator.Pattern, "web*"),
                bad,
                Condition("CPULoad", "System.Int32", DynamicQueryOperator.GreaterOrEqual, "5")
            });

            Assert.Equal("filter:/Orion.Nodes[Caption LIKE 'web%' AND CPULoad >= 5]", filter);
            Assert.Equal("Enter a number.", bad.Error);
            var read = DynamicQueryHelper.GetConditions(filter).ToList();
            Assert.Equal(new[] { "Caption", "CPULoad" }, read.Select(c => c.Property.Name));
            // Operators are compared by reference, so parsing returns the same shared instances.
            // The stored web% is shown again as web*.
            Assert.Same(DynamicQueryOperator.Pattern, read[0].Operator);
            Assert.Equal("web*", read[0].Value);
            Assert.Same(DynamicQueryOperator.GreaterOrEqual, read[1].Operator);
            Assert.Equal("5", read[1].Value);
        }

        /// <summary>
        /// A whole double gains .0 and single quotes in strings are doubled. 5.5 for an Int32 is
        /// rejected, leaving only the bare entity path.
        /// </summary>
        [Theory]
        [InlineData("System.Double", "5", "Load = 5.0")]
        [InlineData("System.Double", "0.125", "Load = 0.125")]
        [InlineData("System.String", "O'Neil", "Load = 'O''Neil'")]
        [InlineData("System.Int32", "5.5", null)]
        public void FilterDefinition_NormalizesValue(string type, string value, string predicate)
        {
            var condition = Condition("Load", type, DynamicQueryOperator.Is, value);
            string filter = DynamicQueryHelper.GetFilterDefinition("Orion.Nodes", new[] { condition });
            Assert.Equal(predicate == null ? "filter:/Orion.Nodes" : "filter:/Orion.Nodes[" + predicate + "]", filter);
            Assert.Equal(predicate == null, condition.Error != null);
        }
    }
}
