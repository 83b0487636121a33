/*
 * Three ways to set a report time frame: relative, named, or specific.
 */
namespace ValteMex.Orion.Web.Reporting
{
    public enum OrionReportTimeFrame
    {
        Relative,
        Named,
        Specific
    }
}
