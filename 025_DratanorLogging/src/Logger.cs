/*
 * Static entry point that wraps every log call in a LogEntryPackage and hands it to one ILog sink.
 * Packages logged before Initialize wait in a queue and are written in arrival order once a sink
 * is set. Reset drops both the sink and any waiting packages.
 */
using System;
using System.Collections.Generic;
using Dratanor.Logging.LogEntries;

namespace Dratanor.Logging;

public static class Logger
{
    public static void Initialize(ILog log)
    {
        s_log = log;

        while (s_cache.Count > 0)
            LogCore(s_cache.Dequeue(), log);
    }

    private static Queue<LogEntryPackage> s_cache = new();

    private static ILog s_log = null;

    public static void Log(Exception exp) => Log(new ExceptionLogEntry(exp));

    public static void Log(string summary) => Log(new SimpleLogEntry(summary, summary));

    public static void Log(string summary, string body) => Log(new SimpleLogEntry(summary, body));

    public static void Log(ILogEntry logEntry) => Log(new LogEntryPackage(logEntry));

    public static void Reset()
    {
        s_log = null;
        s_cache = new Queue<LogEntryPackage>();
    }

    private static void LogCore(LogEntryPackage package, ILog log)
    {
        // Sink exceptions are swallowed, so a failing or null log silently drops the package.
        try
        {
            log.Write(package);
        }
        catch (Exception)
        {
        }
    }

    private static void Log(LogEntryPackage package)
    {
        if (s_log != null)
            LogCore(package, s_log);
        else
            s_cache.Enqueue(package);
    }
}
