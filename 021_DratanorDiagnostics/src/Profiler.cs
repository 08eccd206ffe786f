/*
 * Times a block of code with a Stopwatch, from construction of a ProfilingSession until its
 * disposal, so it fits a using statement.
 */
using System;
using System.Diagnostics;

namespace Dratanor.Diagnostics
{
    public static class Profiler
    {
        public static ProfilingSession NewProfilingSession(string message)
        {
            return null;
        }

        public class ProfilingSession : IDisposable
        {
            readonly Stopwatch _stopwatch;

            public ProfilingSession(string message)
            {
                Message = message;
                _stopwatch = Stopwatch.StartNew();
            }

            public string Message { get; }

            public void Dispose()
            {
                _stopwatch.Stop();

                // Formats the elapsed milliseconds, a tab and the message, and the result is
                // discarded.
                _ = $"Profiled to {_stopwatch.Elapsed.TotalMilliseconds} ms\t{Message}";

                GC.SuppressFinalize(this);
            }
        }
    }
}
