/*
 * Bundles a log entry with a type label and a path-stripped stack trace of where it was logged.
 * Sinks call ToString for the text form.
 */
using System.Diagnostics;
using System.Text;
using Dratanor.Logging.Helpers;
using Dratanor.Logging.LogEntries;

namespace Dratanor.Logging;

public class LogEntryPackage
{
    public LogEntryPackage(ILogEntry logEntry)
    {
        // Skipping two frames drops this constructor and its direct caller, so the trace starts
        // further up the logging call chain.
        StackTrace = TextHelper.StripFilePaths((new StackTrace(2)).ToString());
        LogEntry = logEntry;
        LogType = SetLogType(logEntry);
    }

    public ILogEntry LogEntry { get; }
    public string LogType { get; }
    public string StackTrace { get; }

    private string SetLogType(ILogEntry logEntry)
    {
        switch (logEntry)
        {
            case SimpleLogEntry _: return "Simple";
            case ExceptionLogEntry _: return "Exception";
        }

        return "Unknown";
    }

    public override string ToString()
    {
        var sb = new StringBuilder(LogEntry.Summary);
        sb.AppendLine();
        sb.AppendLine(LogEntry.Body);
        sb.Append("Logged at:");
        sb.AppendLine(StackTrace);

        return sb.ToString();
    }
}
