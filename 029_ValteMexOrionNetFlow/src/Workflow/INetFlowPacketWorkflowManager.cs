/*
 * Controls NetFlow packet processing: accepts raw packets, suspends and resumes processing by
 * category, reports a node's oldest in-memory interval, resets notification flags, and shuts down.
 */
namespace ValteMex.Orion.NetFlow.Workflow
{
   interface INetFlowPacketWorkflowManager
   {
      bool ProcessPacket(RawFlowPacket packet);
      void Shutdown();
      int GetOldestIntervalInMemory(int nodeid);
      void SuspendPacketProcessing(string category);
      void ResumePacketProcessing(string category);
      void ResetNotifications();
      void ResetNotificationFlagForInterfaceOnNode(string ipAddress, NodeInterfaceID interfaceID);
   }
}
