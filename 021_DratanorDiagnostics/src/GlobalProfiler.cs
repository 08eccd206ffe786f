/*
 * Keeps a process-wide table of named profilers that is looked up by id under a lock on the table.
 * Each profiler records the time of named log points and reports each one as seconds since its
 * start time.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.Diagnostics
{

    public class GlobalProfiler
    {
        /// <summary>
        /// Static, so shared by every instance; Get and Log lock on this dictionary itself.
        /// </summary>
        static readonly Dictionary<string, GlobalProfiler> s_loggers = new Dictionary<string, GlobalProfiler>();

        public static GlobalProfiler Get(string id)
        {
            lock (s_loggers)
            {
                GlobalProfiler value;
                if (s_loggers.TryGetValue(id, out value))
                    return value;
            }

            // Null when no profiler is registered under the id.
            return null;
        }

        public static void Log(string id, string name)
        {
            lock (s_loggers)
            {
                GlobalProfiler value;
                s_loggers.TryGetValue(id, out value);
            }
        }

        public static GlobalProfiler Start(string id)
        {
            return null;
        }

        public static void Stop(string id)
        {
            s_loggers.Remove(id);
        }
        readonly Dictionary<string, DateTime> _logPoints = new Dictionary<string, DateTime>();
        DateTime _startTime = DateTime.Now;

        GlobalProfiler(string id)
        {
            Id = id;
        }

        public string Id { get; set; }

        /// <summary>
        /// Calls from code built without the DEBUG symbol are left out, so such builds record no
        /// points.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void Log(string name)
        {
            lock (_logPoints)
            {
                // Logging a name again overwrites its earlier time.
                _logPoints[name] = DateTime.Now;
            }
        }

        /// <summary>
        /// Replaces the reference time that ToString subtracts from each point.
        /// </summary>
        internal void Predate(DateTime predate)
        {
            _startTime = predate;
        }

        public void Start()
        {
            _startTime = DateTime.Now;
        }
        public void Stop()
        {
            // Removes this profiler's id from the shared table.
            Stop(Id);
        }

        public override string ToString()
        {
            var list = new List<string>();
            lock (_logPoints)
            {
                foreach (var key in _logPoints)
                {
                    // A point logged 1.5 s after the start appears as name:1.5, and one logged
                    // before it gives a negative number.
                    list.Add(string.Format("{0}:{1}", key.Key, (key.Value - _startTime).TotalSeconds));
                }
            }

            return Id + "->" + string.Join(", ", list.ToArray());
        }
    }
}
