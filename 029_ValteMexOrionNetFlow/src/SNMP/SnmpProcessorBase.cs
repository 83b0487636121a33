/*
 * Abstract contract for SNMP poll processors. Each one supplies an ID, an enabled flag and a
 * per-node request description, and handles job outcomes and node changes.
 */
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.SNMP
{
	public abstract class SnmpProcessorBase
	{
		protected ISnmpPoller poller;

		public abstract int ProcessorID { get; }
		public abstract bool Enabled { get; }
		public abstract bool ProcessorHandlesJobsRecreation { get; }

		public abstract SnmpJobRequestDescription GetSnmpRequestDescriptionForNode(int nodeId);
		public abstract void JobFailed(int nodeId, System.DateTime lastExecution, string errorMessage);
		public abstract void JobCanceled(int nodeId, System.DateTime lastExecution);
		public abstract void JobResultsReceived(int nodeId, System.DateTime lastExecution, SnmpJobResults snmpResults);

		public abstract void NodeChangedOrAdded(int nodeId);
		public abstract void NodeRemoved(int nodeId);

		public void SetOwner(ISnmpPoller ownerPoller)
		{
			// Sets the poller that derived classes reach through the protected field. The field
			// stays null until this method is called.
			poller = ownerPoller;
		}
	}
}
