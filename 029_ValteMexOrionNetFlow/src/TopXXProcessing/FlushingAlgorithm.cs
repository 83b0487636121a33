/*
 * Selects how TopXX entities are extracted for flushing; passed to ExtractTopXXEntities.
 */
namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    public enum FlushingAlgorithm
    {
        EachIntervalSeparately,
        LastIntervalFromBuffer
    }
}
