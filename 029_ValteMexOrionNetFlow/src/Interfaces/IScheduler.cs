/*
 * Holds ScheduledTask items, reachable by position or task name, with Run, Begin and End controls.
 */
namespace ValteMex.Orion.NetFlow.Interfaces
{
	public interface IScheduler
	{
		void Run();
		void Begin();
		void End();
		ScheduledTask this[int index] {get;}
		ScheduledTask this[string taskName] {get;}
		int Count {get;}
		void Add(ScheduledTask task);
		void ClearAll();
		void Remove(ScheduledTask task);
		
	}
}
