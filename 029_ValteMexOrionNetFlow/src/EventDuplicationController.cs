/*
 * Throttles an event so that CanRaise returns true at most once per period. The first call after
 * construction or Reset always succeeds and starts a new window.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Allows an event to be raised at most once per given period.
    /// </summary>
    internal sealed class EventDuplicationController
    {
        bool _enabled;
        /// <summary>
        /// Only meaningful while _enabled is true.
        /// </summary>
        DateTime _nearestTimeEventAllowed;
        readonly TimeSpan _period;

        public EventDuplicationController(TimeSpan period)
        {
            _enabled = false;
            _period = period;
        }

        public bool CanRaise()
        {
            if (!_enabled)
            {
                _nearestTimeEventAllowed = DateTime.Now.Add(_period);
                _enabled = true;
                return true;
            }

            // With a 10-minute period and a raise at time t, calls before t+10 return false. A
            // call at or after t+10 returns true and restarts the window.
            if (DateTime.Compare(DateTime.Now, _nearestTimeEventAllowed) >= 0)
            {
                _nearestTimeEventAllowed = DateTime.Now.Add(_period);
                return true;
            }

            else
                return false;
        }

        /// <summary>
        /// The next CanRaise succeeds regardless of the current window.
        /// </summary>
        public void Reset()
        {
            _enabled = false;
        }
    }
}
