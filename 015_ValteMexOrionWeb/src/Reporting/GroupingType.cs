/*
 * Holds an alias and its grouping clause as a pair.
 */
namespace ValteMex.Orion.Web.Reporting
{
    internal class GroupingType
    {
        public string Alias { get; set; }

        public string Clause { get; set; }

        public GroupingType(string alias, string clause)
        {
            Alias = alias;
            Clause = clause;
        }
    }
}
