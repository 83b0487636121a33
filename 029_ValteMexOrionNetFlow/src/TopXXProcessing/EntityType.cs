/*
 * The three TopXX entity kinds, used when old entities are deleted.
 */
namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    public enum EntityType
    {
        TopXXApplications,
        TopXXEndpoints,
        TopXXConversations
    }
}
