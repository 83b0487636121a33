using System;

namespace ValteMex.IPAM.Common
{
    /// <summary>
    /// Null-safe event raising, so callers need no null check on an event with no subscribers.
    /// </summary>
    public static class EventExtensions
    {
        /// <summary>
        /// Helper method for throwing an event
        /// </summary>
        /// <param name="handlers">Instance of the eventhandler used to throw the event</param>
        /// <param name="sender">object to be used as sende</param>
        /// <param name="e">EventArgs to pass to the event</param>
        [System.Diagnostics.DebuggerStepThrough]
        public static void Raise(this EventHandler handlers, object sender, EventArgs e)
        {
            // The delegate arrives as an argument, so this test and the call work on one snapshot
            // even if a subscriber is removed on another thread in between.
            if (handlers != null)
                handlers(sender, e);
        }

        /// <summary>
        /// Helper method for throwing an event
        /// </summary>
        /// <param name="handlers">Instance of the eventhandler used to throw the event</param>
        /// <param name="sender">object to be used as sende</param>
        /// <param name="e">EventArgs to pass to the event</param>
        [System.Diagnostics.DebuggerStepThrough]
        public static void Raise<TArgs>(this EventHandler<TArgs> handlers, object sender, TArgs e)
            where TArgs : EventArgs
        {
            if (handlers != null)
                handlers(sender, e);
        }
    }
}
