/*
 * Five priority levels, from Lowest at zero up to Highest at four.
 */
namespace Amib.Threading
{
    public enum WorkItemPriority
    {
        Lowest = 0,
        BelowNormal = 1,
        Normal = 2,
        AboveNormal = 3,
        Highest = 4
    }
}
