/*
 * Levels at which PerformanceLogger logs a timing; Debug by default.
 */
namespace ValteMex.Netflow.Common.Utility
{
    public enum LogSeverity
    {
        Debug,
        Info,
        Warn,
        Error
    }
}
