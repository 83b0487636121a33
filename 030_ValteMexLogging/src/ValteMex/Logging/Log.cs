using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Config;
using log4net.Core;

namespace ValteMex.Logging
{
    /// <summary>
    /// Logger used by every ValteMex assembly: a thin wrapper over a log4net logger.
    /// </summary>
    public class Log
    {
        private readonly ILog _log;

        /// <summary>Creates a logger named after the class that creates it.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Log()
            : this(CallerType(new StackFrame(1, false)))
        {
        }

        public Log(string name)
        {
            _log = LogManager.GetLogger(typeof(Log).Assembly, name ?? string.Empty);
        }

        public Log(Type type)
            : this(type != null ? type.FullName : string.Empty)
        {
        }

        private static string CallerType(StackFrame frame)
        {
            var method = frame.GetMethod();
            return method != null && method.DeclaringType != null ? method.DeclaringType.FullName : "ValteMex";
        }

        /// <summary>
        /// Configures log4net from the given file (relative paths are taken from the application's folder);
        /// with no file name, or a file that isn't there, from the application's configuration file.
        /// </summary>
        public static void Configure(string configFile)
        {
            var repository = LogManager.GetRepository(typeof(Log).Assembly);
            if (!string.IsNullOrEmpty(configFile))
            {
                var path = Path.IsPathRooted(configFile)
                    ? configFile
                    : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFile);
                if (File.Exists(path))
                {
                    XmlConfigurator.ConfigureAndWatch(repository, new FileInfo(path));
                    return;
                }
            }
            XmlConfigurator.Configure(repository);
        }

        public bool IsTraceEnabled { get { return IsEnabled(Level.Trace); } }
        public bool IsVerboseEnabled { get { return IsEnabled(Level.Verbose); } }
        public bool IsDebugEnabled { get { return _log.IsDebugEnabled; } }
        public bool IsInfoEnabled { get { return _log.IsInfoEnabled; } }
        public bool IsWarnEnabled { get { return _log.IsWarnEnabled; } }
        public bool IsErrorEnabled { get { return _log.IsErrorEnabled; } }
        public bool IsFatalEnabled { get { return _log.IsFatalEnabled; } }

        public void Trace(object message) { Write(Level.Trace, message, null); }
        public void Trace(object message, Exception exception) { Write(Level.Trace, message, exception); }
        public void TraceFormat(string format, params object[] args) { WriteFormat(Level.Trace, format, args); }

        public void Verbose(object message) { Write(Level.Verbose, message, null); }
        public void Verbose(object message, Exception exception) { Write(Level.Verbose, message, exception); }
        public void VerboseFormat(string format, params object[] args) { WriteFormat(Level.Verbose, format, args); }

        public void Debug(object message) { _log.Debug(message); }
        public void Debug(object message, Exception exception) { _log.Debug(message, exception); }
        public void DebugFormat(string format, params object[] args) { _log.DebugFormat(format, args); }

        public void Info(object message) { _log.Info(message); }
        public void Info(object message, Exception exception) { _log.Info(message, exception); }
        public void InfoFormat(string format, params object[] args) { _log.InfoFormat(format, args); }

        public void Warn(object message) { _log.Warn(message); }
        public void Warn(object message, Exception exception) { _log.Warn(message, exception); }
        public void WarnFormat(string format, params object[] args) { _log.WarnFormat(format, args); }

        public void Error(object message) { _log.Error(message); }
        public void Error(object message, Exception exception) { _log.Error(message, exception); }
        public void ErrorFormat(string format, params object[] args) { _log.ErrorFormat(format, args); }

        public void Fatal(object message) { _log.Fatal(message); }
        public void Fatal(object message, Exception exception) { _log.Fatal(message, exception); }
        public void FatalFormat(string format, params object[] args) { _log.FatalFormat(format, args); }

        /// <summary>
        /// Logs entering a block of code now and leaving it when the returned object is disposed.
        /// With no name, the calling method's name is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDisposable Block(string name = null)
        {
            if (name == null)
            {
                var method = new StackFrame(1, false).GetMethod();
                name = method != null ? method.Name : string.Empty;
            }
            return new LogBlock(this, name);
        }

        private bool IsEnabled(Level level)
        {
            return _log.Logger.IsEnabledFor(level);
        }

        private void Write(Level level, object message, Exception exception)
        {
            _log.Logger.Log(typeof(Log), level, message, exception);
        }

        private void WriteFormat(Level level, string format, object[] args)
        {
            if (IsEnabled(level))
                Write(level, string.Format(format, args), null);
        }

        private sealed class LogBlock : IDisposable
        {
            private readonly Log _owner;
            private readonly string _name;
            private bool _disposed;

            public LogBlock(Log owner, string name)
            {
                _owner = owner;
                _name = name;
                if (_owner.IsDebugEnabled)
                    _owner.DebugFormat("Entering {0}", _name);
            }

            public void Dispose()
            {
                if (_disposed)
                    return;
                _disposed = true;
                if (_owner.IsDebugEnabled)
                    _owner.DebugFormat("Leaving {0}", _name);
            }
        }
    }
}
