using System;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// A query that has run: its text, its parameters as text, how long it took and where it was called from.
    /// </summary>
    public class SqlExecutedEventArgs : EventArgs
    {
        public SqlExecutedEventArgs(string sql, string sqlParameters, TimeSpan queryTime)
        {
            Sql = sql;
            SqlParameters = sqlParameters;
            QueryTime = queryTime;
            StackTrace = Environment.StackTrace;
        }

        public string Sql { get; private set; }
        public string SqlParameters { get; private set; }
        public TimeSpan QueryTime { get; private set; }
        public string StackTrace { get; private set; }
    }
}
