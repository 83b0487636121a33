/*
 * Pools byte segments of SegmentSize: check segments out and back in, compact the pool, and read
 * its free, used and total sizes.
 */
namespace ValteMex.Orion.NetFlow
{
    internal interface IBufferMemoryPoolManager
    {
        long Free { get; }
        long Used { get; }
        long Total { get; }
        int SegmentSize { get; }
        void Checkin(ArrayFragment<byte> segment);
        ArrayFragment<byte> Checkout();
        void Compact();
    }
}
