using System;
using System.Collections.Generic;
using System.Diagnostics;
using ValteMex.Logging;

namespace ValteMex.Netflow.Common.Utility
{
    /// <summary>
    /// Logs how long a block took when it is disposed, with the message that <see cref="FormatMessage"/>
    /// last gave on the same thread inside the block.
    /// </summary>
    public sealed class PerformanceLogger : IDisposable
    {
        private static readonly Log _log = new Log();

        [ThreadStatic]
        private static Stack<PerformanceLogger> _current;

        private readonly string _name;
        private readonly LogSeverity _severity;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
        private string _message;

        public PerformanceLogger(string name)
            : this(name, LogSeverity.Debug)
        {
        }

        public PerformanceLogger(string name, LogSeverity severity)
        {
            _name = name;
            _severity = severity;
            if (_current == null)
                _current = new Stack<PerformanceLogger>();
            _current.Push(this);
        }

        /// <summary>Sets the message of the innermost block open on this thread; none open, it is dropped.</summary>
        public static void FormatMessage(string format, params object[] args)
        {
            if (_current != null && _current.Count > 0)
                _current.Peek()._message = args.Length == 0 ? format : string.Format(format, args);
        }

        public void Dispose()
        {
            _stopwatch.Stop();
            if (_current != null && _current.Count > 0 && _current.Peek() == this)
                _current.Pop();
            string text = string.Format("{0} took {1} ms{2}", _name, _stopwatch.ElapsedMilliseconds,
                                        _message == null ? string.Empty : ": " + _message);
            switch (_severity)
            {
                case LogSeverity.Info: _log.Info(text); break;
                case LogSeverity.Warn: _log.Warn(text); break;
                case LogSeverity.Error: _log.Error(text); break;
                default: _log.Debug(text); break;
            }
        }
    }
}
