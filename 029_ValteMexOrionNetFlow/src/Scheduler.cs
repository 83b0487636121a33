using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.NetFlow.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// This class is used to instantiate the task scheduler and
    /// manage scheduled tasks
    /// </summary>
    public class Scheduler : IScheduler
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Single shared instance; the constructor is private.
        /// </summary>
        private static readonly Scheduler _instance = new Scheduler();
        private readonly List<ScheduledTask> _taskList = new List<ScheduledTask>();
        private readonly EventWaitHandle _stopEvent;
        private Thread thread;

        private Scheduler()
        {
            _stopEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        /// <summary>
        /// Gets a reference to the instance of the scheduler thread
        /// </summary>
        public static Scheduler Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Executed by the thread.
        /// </summary>
        public void Run()
        {
            if (_taskList.Count == 0)
            {
                throw new InvalidOperationException("No tasks registered with the scheduler.");
            }
            // The stop event is manual-reset and stays signaled after End, so it must be reset
            // before each run.
            _stopEvent.Reset();

            // Index 0 is the stop event and index 1 the application shutdown event; either one
            // ends Run.
            WaitHandle[] handles = new WaitHandle[] { _stopEvent, AppContext.ShuttingDownEvent };

            // when scheduler starts we setup wake up time from task list
            while (true)
            {
                DateTime tSleep = GetNextRunTime();

                var waitTime = (tSleep - DateTime.Now);
                if (waitTime < TimeSpan.Zero)
                {
                    waitTime = TimeSpan.Zero;
                }
                // add 20 ms to minimize waking before task start time and repeatedly running in a busy wait loop
                waitTime = waitTime.Add(TimeSpan.FromMilliseconds(20.0));
                // WaitAny takes an int millisecond timeout, so the wait is capped at about 24.8
                // days; this also covers an empty list, where the next run time is
                // DateTime.MaxValue.
                if (waitTime.TotalMilliseconds > int.MaxValue)
                {
                    waitTime = TimeSpan.FromMilliseconds(int.MaxValue);
                }

                _log.DebugFormat("Sleeping for {0}", waitTime);

                int signaledIndex = WaitHandle.WaitAny(handles, waitTime, false);

                // Any signaled handle, including the stop event, ends the thread.
                if (signaledIndex != WaitHandle.WaitTimeout)
                {
                    _log.Info("Got ShuttingDownEvent. Exiting.");
                    return;
                }

                if (DateTime.Now < tSleep)
                {
                    _log.Debug("Woke up too early!");
                }

                lock (_taskList)
                {
                    // Tasks run synchronously on this thread while the lock is held, so Add,
                    // Remove and ClearAll block until the pass finishes.
                    foreach (ScheduledTask scheduledTask in _taskList)
                    {
                        if (scheduledTask.GetNextRunTime() <= DateTime.Now)
                        {
                            if (!scheduledTask.RunningNow)
                            {
                                scheduledTask.Run();
                                if (WaitHandle.WaitAny(handles, 0, false) != WaitHandle.WaitTimeout)
                                {
                                    _log.Info("Got ShuttingDownEvent. Exiting.");
                                    // This only leaves the task loop; for the manual-reset stop
                                    // event the next wait returns at once and Run exits.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the thread in motion.
        /// </summary>
        public void Begin()
        {
            // Begin starts at most one thread until End clears it.
            if (thread == null)
            {
                thread = new Thread(this.Run);
                thread.Name = "Scheduler";
                LocaleHelper.UseUICultureFromConfiguration(thread);
                thread.Start();
            }

        }

        /// <summary>
        /// Stop the scheduler and exit the thread
        /// </summary>
        public void End()
        {
            // Signal before Join so the waiting Run wakes and the join can finish.
            _stopEvent.Set();
            if (thread != null)
            {
                thread.Join();
                thread = null;
            }
        }

        private DateTime GetNextRunTime()
        {
            DateTime nextRunTime = DateTime.MaxValue;
            lock (_taskList)
            {
                foreach (ScheduledTask scheduledTask in _taskList)
                {
                    DateTime runTime = scheduledTask.GetNextRunTime();
                    if (runTime < nextRunTime)
                    {
                        nextRunTime = runTime;
                    }
                }
            }
            return nextRunTime;
        }

        /// <summary>
        /// Gets a reference to a task in the list
        /// </summary>
        public ScheduledTask this[int index]
        {
            get
            {
                // Reads the list without taking the lock, as Count does.
                return _taskList[index];
            }
        }

        /// <summary>
        /// Gets a reference to a task in the list by it's name
        /// </summary>
        public ScheduledTask this[string taskName]
        {
            get
            {
                lock (_taskList)
                {
                    // Case-sensitive match on the name; returns null when no task matches.
                    return _taskList.Find(scheduledTask => scheduledTask.Name.Equals(taskName));
                }
            }
        }

        /// <summary>
        /// Gets the number of tasks this scheduler has
        /// </summary>
        public int Count
        {
            get
            {
                return _taskList.Count;
            }
        }

        /// <summary>
        /// Adds a task to the list of tasks to be run
        /// </summary>
        public void Add(ScheduledTask task)
        {
            lock (_taskList)
            {
                _taskList.Add(task);
            }
        }

        /// <summary>
        /// Removes a task from his scheduled tasks list
        /// </summary>
        public void Remove(ScheduledTask task)
        {
            lock (_taskList)
            {
                _taskList.Remove(task);
            }
        }

        /// <summary>
        /// Clears out the task list
        /// </summary>
        public void ClearAll()
        {
            lock (_taskList)
            {
                _taskList.Clear();
            }
        }
    }
}
