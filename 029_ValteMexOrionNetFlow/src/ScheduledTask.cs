/*
 * Runs a callback, or an overridden DoWork, either on the caller's thread or on a thread-pool
 * thread through a delegate BeginInvoke, and records each outcome so a scheduler can ask when the
 * task should run next. Run picks the path from the separatedThread flag. RunASynch guards against
 * overlap with _asynchrunningNow, DoAsynchWork starts RunSynch asynchronously, and CallbackOp
 * clears the flag once that run ends. RunSynch stores the exception and run time on failure, or
 * clears the exception and stamps both run times on success, and GetNextRunTime reads these to
 * choose between Interval and RetryInterval. Some database-related errors, or RethrowExceptions,
 * make a failure rethrow instead of being swallowed.
 */
using System;
using System.Data.SqlClient;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
    public class ScheduledTask
    {
        /// <summary>
        /// Shared by all instances, so each log line carries the task Name to tell tasks apart.
        /// </summary>
        private static readonly Log _log = new Log();

        #region Private Fields

        /// <summary>
        /// Set by RunASynch before the asynchronous run starts and cleared by CallbackOp or by the
        /// catch in RunASynch; RunSynch alone never touches it, so synchronous runs are not
        /// reported by RunningNow.
        /// </summary>
        private bool _asynchrunningNow;
        private TimeSpan _interval;
        private TimeSpan _retryInterval;
        /// <summary>
        /// Both times stay at DateTime.MinValue until a run finishes, unless the delayed
        /// constructor flag stamps them at construction.
        /// </summary>
        protected DateTime _lastRunTime;
        protected DateTime _lastSuccessfulRunTime;
        /// <summary>
        /// Null after a successful run and the caught exception after a failed one; GetNextRunTime
        /// and CallbackOp both branch on it.
        /// </summary>
        private Exception _lastRunResult;
        private string _name;
        private readonly TimerCallback _function;
        private readonly object _state;
        private readonly bool _separatedThread;
        private bool rethrowExceptions;
        /// <summary>
        /// Set by RunSynch just before it rethrows; CallbackOp reads it to decide whether to throw
        /// again on the callback thread.
        /// </summary>
        private bool shouldDie;
        #endregion //Private Fields

        #region Public Constructors

        /// <summary>
        /// Leaves _function null, so a subclass built this way must override DoWork and
        /// DoAsynchWork, or every run fails with InvalidOperationException.
        /// </summary>
        public ScheduledTask() { }

        /// <summary>
        /// Passes interval as the retry interval too, so failed runs are retried on the normal
        /// cadence.
        /// </summary>
        public ScheduledTask(string name, TimerCallback function, object state, TimeSpan interval, bool separatedThread)
            : this(name, function, state, interval, interval, separatedThread, false)
        { }

        public ScheduledTask(string name, TimerCallback function, object state, TimeSpan interval, bool separatedThread, bool delayed)
            : this(name, function, state, interval, interval, separatedThread, delayed)
        { }

        public ScheduledTask(string name, TimerCallback function, object state, TimeSpan interval)
            : this(name, function, state, interval, interval, false, false)
        { }

        /// <summary>
        /// retryInterval is the spacing GetNextRunTime uses after a failed run, and interval is the
        /// spacing it uses after a success.
        /// </summary>
        public ScheduledTask(string name, TimerCallback function, object state, TimeSpan interval, TimeSpan retryInterval, bool separatedThread, bool delayed)
        {
            _name = name;
            _function = function;
            _state = state;
            _interval = interval;
            _retryInterval = retryInterval;
            _separatedThread = separatedThread;
            // Without delayed, both times stay DateTime.MinValue, so GetNextRunTime returns
            // MinValue plus interval, a moment long past, and the first run is due at once; with
            // delayed, the first run comes one interval after construction.
            if (delayed)
            {
                _lastSuccessfulRunTime = _lastRunTime = DateTime.Now;
            }
        }
        #endregion //Public Constructors

        #region Public Properties

        public TimeSpan Interval { get { return _interval; } set { _interval = value; } }

        public TimeSpan RetryInterval { get { return _retryInterval; } set { _retryInterval = value; } }

        #endregion //Public Properties

        #region Public Methods

        public void Run()
        {
            _log.DebugFormat("Running {0}", Name);
            if (!_separatedThread)
            {
                RunSynch(null);
                return;
            }
            RunASynch();
        }

        public void RunASynch()
        {
            // Returns early while an earlier asynchronous run of this task is still in flight, so
            // runs of one task do not overlap.
            if (_asynchrunningNow)
            {
                _log.DebugFormat("Exitting - already running {0}", Name);
                return;
            }

            // This catch only sees failures raised while starting the run, such as DoAsynchWork
            // finding no function; exceptions from the work itself are handled by RunSynch on the
            // pool thread.
            try
            {
                _asynchrunningNow = true;
                DoAsynchWork();
            }
            catch (Exception ex)
            {
                // Clears the guard here because CallbackOp never runs for a run that failed to
                // start.
                _asynchrunningNow = false;
                _log.Error(Name + " threw an exception.", ex);
                _lastRunResult = ex;
                _lastRunTime = GetCurrentTime();
                if (RethrowExceptions && ex != null)
                {
                    throw;
                }
            }
        }

        public void RunSynch(object state)
        {
            // Applies the configured UI culture to whichever thread does the work, which in the
            // asynchronous path is a pool thread.
            LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);
            bool succeeded = false;
            try
            {
                DoWork();
                _log.DebugFormat("{0} succeeded", Name);
                succeeded = true;
            }
            catch (Exception ex)
            {
                _log.Error(Name + " threw an exception.", ex);
                _lastRunResult = ex;
                _lastRunTime = GetCurrentTime();
                // A rethrow marks the task to stop. In the synchronous path the exception reaches
                // Run's caller; in the asynchronous path CallbackOp rethrows _lastRunResult.
                // Example: an InvalidOperationException from DoWork with no function has no "SQL"
                // in its message, so unless RethrowExceptions is set it is logged and swallowed.
                if (RethrowExceptions || CheckExceptionForRestart(ex))
                {
                    // and stop executing job in near future
                    shouldDie = true;

                    // let timer die
                    throw;
                }
            }
            // A failure leaves _lastSuccessfulRunTime unchanged, so the gap between it and
            // LastRunTime shows how long the task has been failing.
            if (succeeded)
            {
                _lastRunResult = null;
                _lastSuccessfulRunTime = _lastRunTime = GetCurrentTime();
            }
        }

        /// <summary>
        /// Classifies only SqlException and InvalidOperationException; every other type returns
        /// false. The text checks use case-sensitive Contains on the message.
        /// </summary>
        private static bool CheckExceptionForRestart(Exception ex)
        {
            if (ex is SqlException)
            {
                // Some database error which probably requires to restart the service itself
                var methodInvoked = ex.TargetSite; // method which raised the exception
                // TargetSite may be null, hence the guard before reading its Name.
                if(methodInvoked != null)
                {
                    if (methodInvoked.Name == "OpenConnection" || methodInvoked.Name == "GetConnection")
                    {
                        // 1) Database might be offline
                        // 2) Database might be restored from backup
                        return true;
                    }
                }

                if (ex.Message.Contains("network-related") || ex.Message.Contains("transport-level"))
                {
                    return true;
                }
            }
            else if(ex is InvalidOperationException)
            {
                if(ex.Message.Contains("SQL"))
                {
                    // sometimes for some reason db returns that there are already started another transaction,
                    // so, you need to restart the service to reset that setting
                    return true;
                }
            }
            
            return false;
        }

        #endregion //Public Methods

        #region Public Virtual Methods
        // When is the job's next scheduled execution time
        public virtual DateTime GetNextRunTime()
        {
            // Example: with Interval 5 minutes and RetryInterval 1 minute, a failed run at 10:00
            // gives 10:01, while a successful one gives 10:05.
            TimeSpan t = LastRunResult == null
                             ? Interval
                             : RetryInterval;
            return LastRunTime + t;
        }
        #endregion //Public Virtual Methods

        #region Public Read-only Properties

        /// <summary>
        /// Last time task was run, even if it had an exception.
        /// </summary>
        public DateTime LastRunTime
        {
            get { return _lastRunTime; }
        }

        /// <summary>
        /// If the last run resulted in an exception, it's here, else null.
        /// </summary>
        public Exception LastRunResult
        {
            get { return _lastRunResult; }
        }

        /// <summary>
        /// Returns true if the task is currenlty running.
        /// </summary>
        public bool RunningNow
        {
            get { return _asynchrunningNow; }
        }

        /// <summary>
        /// Last time task ran successfully.
        /// </summary>
        public DateTime LastSuccessfulRunTime
        {
            get { return _lastSuccessfulRunTime; }
        }

        /// <summary>
        /// Name of the scheduled task.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion //Public Read-only Properties

        #region Public Properties

        /// <summary>
        /// Should the task rethrow exceptions thrown in Run? If so, subclasses will have to handle them.
        /// </summary>
        public bool RethrowExceptions { get { return rethrowExceptions; } set { rethrowExceptions = value; } }
        #endregion //Public Properties

        #region Protected Virtual Methods
        /// <summary>
        /// Calls the constructor's callback with the constructor's state; subclasses override this
        /// to supply their own work.
        /// </summary>
        protected virtual void DoWork()
        {
            if (_function != null)
            {
                _function(_state);
                return;
            }
            throw new InvalidOperationException("ScheduledTask.DoWork called with no function provided. Either override DoWork or provide a function in the constructor.");
        }

        /// <summary>
        /// Queues RunSynch on a pool thread through delegate BeginInvoke, so the same error
        /// handling and bookkeeping apply, and CallbackOp runs when it ends. The error message
        /// names DoWork because both methods share the same text.
        /// </summary>
        protected virtual void DoAsynchWork()
        {
            if (_function != null)
            {
                new TimerCallback(RunSynch).BeginInvoke(_state, new AsyncCallback(CallbackOp), null);
                return;
            }
            throw new InvalidOperationException("ScheduledTask.DoWork called with no function provided. Either override DoWork or provide a function in the constructor.");
        }

        /// <summary>
        /// Called when the BeginInvoke started in DoAsynchWork completes, after RunSynch has set or
        /// cleared _lastRunResult.
        /// </summary>
        void CallbackOp(IAsyncResult ar)
        {
            // A failed run that did not set shouldDie keeps the recorded error and failure time,
            // so the retry interval applies. If shouldDie is set, the throw
            // leaves _asynchrunningNow true, so later RunASynch calls are skipped.
            if (_lastRunResult != null && shouldDie)
            {
                _log.WarnFormat("{0} failed", Name);
                throw _lastRunResult;
            }
            else if (_lastRunResult != null)
            {
                _log.WarnFormat("{0} failed", Name);
                _asynchrunningNow = false;
            }
            else
            {
                // RunSynch has already recorded the success; this repeats the stamps with a
                // slightly later time.
                _log.DebugFormat("{0} succeeded", Name);
                _lastRunResult = null;
                _lastSuccessfulRunTime = _lastRunTime = GetCurrentTime();
                _asynchrunningNow = false;
            }
        }
        #endregion //Protected Virtual Methods

        #region Protected Internal Virtual Methods

        /// <summary>
        /// Every recorded time goes through here, so a subclass can supply its own clock.
        /// </summary>
        protected virtual DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }
        #endregion //Protected Internal Virtual Methods

        #region Public Overrides

        public override string ToString()
        {
            // For example, a task named Poll with a 5-minute interval gives "Poll every 00:05:00".
            return string.Format("{0} every {1}", Name, Interval);
        }
        #endregion //Public Overrides
    }
}
