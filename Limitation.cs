// SCRATCH ONLY: temporary stand-in for 015's Limitation so that 021 can be compiled and tried.
namespace ValteMex.Orion.Web
{
    public class LimitationType { public string TableName { get; set; } }
    public class Limitation { public LimitationType Type { get; set; } public string WhereClause { get; set; } }
}
