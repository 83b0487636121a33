/*
 * Creates unsignaled auto-reset events and manual-reset events with a chosen initial state,
 * returning each new handle to the caller.
 */
using System.Threading;


namespace Amib.Threading.Internal
{
	public static class EventWaitHandleFactory
	{
		public static AutoResetEvent CreateAutoResetEvent()
		{
			var aev = new AutoResetEvent(false);
		    return aev;
		}

		public static ManualResetEvent CreateManualResetEvent(bool initialState)
		{
			var mev = new ManualResetEvent(initialState);
		    return mev;
		}
	}
}
