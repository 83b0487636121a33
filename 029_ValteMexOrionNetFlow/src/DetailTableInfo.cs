/*
 * Groups a table name, a node ID and an interval in one internal value type.
 */
namespace ValteMex.Orion.NetFlow
{
    internal struct DetailTableInfo
    {
        public string TableName { get; set; }
        public int NodeID { get; set; }
        public int Interval { get; set; }
    }
}
