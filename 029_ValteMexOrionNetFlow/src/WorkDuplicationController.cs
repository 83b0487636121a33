/*
 * Limits how often work runs for each integer id. The first CanWork call for an id, or the first
 * after Reset, is allowed and opens a window of the given period. Later calls are allowed only
 * once that window has passed, and each allowed call starts a new window. State is kept in a
 * SortedDictionary with no locking.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Work duplication controller 
    /// </summary>
    internal sealed class WorkDuplicationController
    {
        private class WorkTypeContext
        {
            public bool Enabled;
            public DateTime NearestTimeWorkAllowed;

            public WorkTypeContext()
            {
                this.Enabled = false;
                // The first CanWork call overwrites this value because Enabled starts false.
                this.NearestTimeWorkAllowed = DateTime.Now; // no work so far accepted (must be this way)
            }
        }

        private readonly SortedDictionary<int, WorkTypeContext> _contexts;
        private readonly TimeSpan _period;

        public WorkDuplicationController(TimeSpan period)
        {
            _contexts = new SortedDictionary<int, WorkTypeContext>();
            _period = period;
        }

        public bool CanWork(int workId)
        {
            DateTime now = DateTime.Now;

            WorkTypeContext context;

            // Creates the entry the first time an id is seen, so the dictionary grows with each
            // distinct id.
            if (!_contexts.TryGetValue(workId, out context))
            {
                // create unique (fast serch possibility)
                context = new WorkTypeContext();
                _contexts.Add(workId, context);
            }


            if (!context.Enabled)
            {
                // yes, nobody has take the work yet
                context.NearestTimeWorkAllowed = now.Add(_period);
                context.Enabled = true;
                return true;

            }

            // With a 10s period: allowed at 0s, refused at 4s, allowed at 10s, then refused until
            // 20s. Refused calls never move the window.
            if (DateTime.Compare(now, context.NearestTimeWorkAllowed) >= 0)
            {
                context.NearestTimeWorkAllowed = now.Add(_period);
                return true;
            }

            return false;

        }

        /// <summary>
        /// Resetting an unknown id does nothing; a known entry is kept but its next CanWork is
        /// allowed immediately.
        /// </summary>
        public void Reset(int workId)
        {
            WorkTypeContext context;

            if (_contexts.TryGetValue(workId, out context))
            {
                // reset means enalbe everytime work again
                context.Enabled = false;
            }
        }

    }
}
