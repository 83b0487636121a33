/*
 * Abstracts a SmartThreadPool from Amib.Threading: shutdown with optional forced abort and
 * timeout, work-item groups with set concurrency, and thread-count limits and counters.
 */
using System;
using Amib.Threading;

namespace ValteMex.Orion.NetFlow.Interfaces
{
	public interface ISmartThreadPool
	{
		void Shutdown();
		void Shutdown(bool forceAbort, TimeSpan timeout);
		void Shutdown(bool forceAbort, int millisecondsTimeout);
		IWorkItemsGroup CreateWorkItemsGroup(int concurrency);
		IWorkItemsGroup CreateWorkItemsGroup(int concurrency, WIGStartInfo wigStartInfo);
		int MinThreads { get; set; }
		int MaxThreads { get; set; }
		int ActiveThreads { get; }
		int InUseThreads { get; }
	}
}
