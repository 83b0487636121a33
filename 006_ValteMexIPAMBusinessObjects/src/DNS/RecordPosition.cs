namespace ValteMex.IPAM.BusinessObjects.DNS
{
    /// <summary>
    /// Where a record's data (RDATA) lies in the message buffer.
    /// </summary>
    public class RecordPosition
    {
        public int StartingPosition { get; private set; }

        public int Length { get; private set; }

        public RecordPosition(int startingPosition, int length)
        {
            StartingPosition = startingPosition;
            Length = length;
        }
    }
}
