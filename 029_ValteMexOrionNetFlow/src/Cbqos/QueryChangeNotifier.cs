/*
 * Polls a SQL query on a background thread and reports which rows appeared, changed or vanished
 * since the previous poll. Each row is identified by the text of its key column and fingerprinted
 * by a hash of all its values. Run keeps a key-to-hash cache across polls and compares each result
 * against it. Differences go out through OnQueryChanged, either inline on the polling thread or
 * per handler through AsyncHelper. Stop and QueryNow both set a shared ManualResetEvent to end the
 * wait early, and stopFlag tells the two apart.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    class QueryChangedEventArgs : EventArgs
    {
        private readonly List<string> changedKeys;
        private readonly List<string> deletedKeys;

        public QueryChangedEventArgs(List<String> changedKeys, List<String> deletedKeys)
        {
            this.changedKeys = changedKeys;
            this.deletedKeys = deletedKeys;
        }


        public List<string> ChangedKeys
        {
            get { return changedKeys; }
        }

        public List<string> DeletedKeys
        {
            get { return deletedKeys; }
        }
    }

    internal class QueryChangeNotifier
    {
        private static readonly Log Log = new Log();

        private string sqlQuery;
        private int keyColumnIndex;
        private TimeSpan pollingInterval;
        private bool fireEventsAsynchronously;

        /// <summary>
        /// Tells a stop apart from a QueryNow wake-up, since both set stopEvent.
        /// </summary>
        private bool stopFlag;

        private Thread thread;

        private IQueryChangeDataProvider dataProvider;

        public event EventHandler<QueryChangedEventArgs> OnQueryChanged;

        private ManualResetEvent stopEvent = new ManualResetEvent(false);


        public QueryChangeNotifier(IQueryChangeDataProvider dataProvider)
        {
            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }
            this.dataProvider = dataProvider;
            // Defaults are a 30-second poll, with events raised on the polling thread.
            this.PollingInterval = TimeSpan.FromSeconds(30);
            this.FireEventsAsynchronously = false;
        }

        public QueryChangeNotifier()
            : this(new DefaultQueryChangeDataProvider())
        {
        }


        public string SqlQuery
        {
            get { return sqlQuery; }
            set { sqlQuery = value; }
        }


        public TimeSpan PollingInterval
        {
            get { return pollingInterval; }
            set { pollingInterval = value; }
        }

        public int KeyColumnIndex
        {
            get { return keyColumnIndex; }
            set { keyColumnIndex = value; }
        }

        public bool FireEventsAsynchronously
        {
            get { return fireEventsAsynchronously; }
            set { fireEventsAsynchronously = value; }
        }







        /// <summary>
        /// Starts process for checking database for changed queries
        /// </summary>
        public void Start()
        {
            if (string.IsNullOrEmpty(SqlQuery))
            {
                throw new InvalidOperationException("SqlQuery can not be blank");
            }

            // A second Start while the thread runs is ignored. The thread reads SqlQuery,
            // KeyColumnIndex and PollingInterval on each poll, so changing them affects later
            // polls.
            if (thread == null)
            {
                // Reset clears a signal left over from an earlier Stop or QueryNow, so the first
                // wait after Start isn't skipped.
                stopFlag = false;
                stopEvent.Reset();
                thread = new Thread(Run);
                LocaleHelper.UseUICultureFromConfiguration(thread);
                thread.Name = "QueryChangeNotifier";
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Stops the thread for checking database for changed queries
        /// </summary>
        public void Stop()
        {
            if (thread != null)
            {
                stopFlag = true;
                stopEvent.Set();
                // Join blocks until Run returns, which can include the rest of a running query and
                // any synchronous handlers.
                thread.Join();
                thread = null;
            }
        }

        /// <summary>
        /// Queries database for changed rows right away
        /// </summary>
        public void QueryNow()
        {
            if (thread != null)
            {
                stopEvent.Set();
            }
        }

        private void Run()
        {
            // The cache lives only for one run of the thread, so after Stop and Start every row is
            // reported as changed again.
            Dictionary<String, int> cache = new Dictionary<String, int>();
            while (true)
            {
                Log.Debug("Checking database for query changes");
                List<String> changedKeys = new List<String>();
                List<String> deletedKeys = new List<String>();
                // Every cached key starts out as deleted, and keys seen in this poll are struck
                // off, so only rows that vanished remain.
                foreach (KeyValuePair<String, int> item in cache)
                {
                    deletedKeys.Add(item.Key);
                }

                try
                {
                    using (IDataReader reader = dataProvider.GetDataReader(this.sqlQuery))
                    {
                        while (reader.Read())
                        {
                            // Requiring stopFlag means a pending QueryNow signal doesn't abort the
                            // read. Only a real Stop exits mid-result.
                            if (stopFlag && stopEvent.WaitOne(0, false))
                            {
                                Log.Info("Got Stop Event during processing. Exiting.");
                                return;
                            }

                            // With duplicate keys in one result, each row is compared with the
                            // hash stored by the previous duplicate, so duplicates with differing
                            // values are reported on every poll.
                            String key = reader.GetValue(KeyColumnIndex).ToString();
                            int rowHash = GenerateRowHash(reader);
                            deletedKeys.Remove(key);
                            // New and altered keys both land in changedKeys, so handlers can't
                            // tell inserts from updates. For example, with cache {A:5}, a row A
                            // hashing to 5 adds nothing, a new row B is changed, and A missing
                            // from the next poll is deleted.
                            if (!cache.ContainsKey(key) )
                            {
                                changedKeys.Add(key);
                                cache[key] = rowHash;
                            }
                            else
                            {
                                if (cache[key] != rowHash)
                                {
                                    changedKeys.Add(key);
                                    cache[key] = rowHash;
                                }
                            }
                        }
                    } // using
                }
                catch (Exception ex)
                {
                    // Rows read before the failure keep their updated cache entries and are still
                    // reported in changedKeys.
                    Log.Error("Checking database for query changes failed", ex);
                    // Rows not read in this poll are not known to be gone.
                    deletedKeys.Clear();
                }

                foreach (String deletedKey in deletedKeys)
                {
                    cache.Remove(deletedKey);
                }


                // A poll with no differences raises no event.
                if ((changedKeys.Count > 0) || (deletedKeys.Count > 0))
                {
                    FireQueryChangeEvent(changedKeys, deletedKeys);
                }


                // WaitOne returns true early when Stop or QueryNow sets the event. After the full
                // interval it returns false, and the loop simply polls again.
                if (stopEvent.WaitOne(pollingInterval, false))
                {
                    if (stopFlag)
                    {
                        Log.Info("Got Stop Event. Exiting.");
                        return;
                    }
                    // Reset re-arms the wait. stopFlag is checked again afterwards because a Stop
                    // landing between the first check and Reset would have its signal cleared and
                    // be visible only through the flag.
                    stopEvent.Reset();
                    if (stopFlag)
                    {
                        Log.Info("Got Stop Event. Exiting.");
                        return;
                    }
                    Log.Debug("Got stop waiting event. Querying now.");
                }
            }
        }



        private void FireQueryChangeEvent(List<String> changedKeys, List<String>deletedKeys)
        {
            // Each handler is queued on its own, so the poll goes on without waiting. All handlers
            // share one args object.
            if (this.FireEventsAsynchronously)
                AsyncHelper.FireAsync(OnQueryChanged, this, new QueryChangedEventArgs(changedKeys, deletedKeys));
            else
            {
                // The local copy keeps an unsubscription between the null check and the call from
                // causing a null invocation.
                EventHandler<QueryChangedEventArgs> tempEvent = OnQueryChanged;
                if (tempEvent != null)
                {
                    tempEvent(this, new QueryChangedEventArgs(changedKeys, deletedKeys));
                }
            }
        }


        private static int GenerateRowHash(IDataReader reader)
        {
            // Values are joined with '~' and hashed, so the row (1, "x") becomes "1~x~". DBNull
            // renders as empty text, so NULL and '' compare equal, and rows with equal text or
            // colliding hashes count as unchanged.
            StringBuilder builder = new StringBuilder(reader.FieldCount * 20);
            object[] row = new object[reader.FieldCount];
            reader.GetValues(row);

            foreach (object item in row)
            {
                builder.Append(item.ToString());
                builder.Append("~");
            }

            return builder.ToString().GetHashCode();
        }
    }
}
