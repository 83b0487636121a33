/*
 * Declares the columns an autonomous system list can be sorted by, and sort styles including None.
 */
using DAL = ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.Utility;

namespace ValteMex.Netflow.Web.DALInterfaces
{
    public enum AutonomousSystemSortColumn
    {
        ID,
        Name,
        Country,
        Organization,
        RegistrationDate,
        LastUpdated
    }

    public enum AutonomousSystemSortStyle
    {
        None,
        Ascending,
        Descending
    }
}
