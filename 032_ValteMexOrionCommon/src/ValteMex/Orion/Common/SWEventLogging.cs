using System.Diagnostics;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Writes entries to the Application event log under the program's event source.
    /// </summary>
    public static class SWEventLogging
    {
        private static string _eventSource = "ValteMex Orion";

        public static string EventSource
        {
            get { return _eventSource; }
            set { _eventSource = value; }
        }

        public static void WriteEntry(string message, EventLogEntryType type)
        {
            WriteEntry(message, type, 0);
        }

        public static void WriteEntry(string message, EventLogEntryType type, int eventId)
        {
            EventLog.WriteEntry(_eventSource, message, type, eventId);
        }
    }
}
