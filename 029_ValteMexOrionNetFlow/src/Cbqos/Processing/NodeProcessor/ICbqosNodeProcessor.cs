/*
 * Has an Init step and processes a QosResult, optionally updating the last-received time, and
 * returns a bool.
 */
using ValteMex.Orion.NetFlow.CBQoS.Parser;

namespace ValteMex.Orion.NetFlow.CBQoS.Processing.NodeProcessor
{
	internal interface ICbqosNodeProcessor
	{
		void Init();
		bool ProcessResults(QosResult results);
		bool ProcessResults(QosResult results, bool updateLastReceivedTime);
	}
}
