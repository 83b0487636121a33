/*
 * Tests whether every flag bit of compareTo is also set in type; a zero compareTo always matches.
 */
namespace ValteMex.Netflow.Reporting.Filters
{
    public static class WhichFilterApplyHelper
    {
        // handy helper method
        public static bool Contains(this WhichFilterApply type, WhichFilterApply compareTo)
        {
            return (type & compareTo) == compareTo;
        }
    }
}
