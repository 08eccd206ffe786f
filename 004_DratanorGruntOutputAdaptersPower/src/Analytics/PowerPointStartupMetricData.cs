/*
 * Immutable data for a PowerPoint startup metric, holding the PowerPoint version and an optional
 * startup load time. It can only be made through the two Create methods, since the constructor is
 * private.
 */
using Dratanor.Analytics;
using JetBrains.Annotations;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics
{
    /// <summary>
    /// Creates a metric for the powerpoint startup process not being bound to an specific session.
    /// </summary>
    public class PowerPointStartupMetricData : IMetricsData
    {
        [NotNull]
        public static PowerPointStartupMetricData Create( [NotNull] string powerPointVersion )
        {
            // A null load time makes ApiMetricsTracker leave out the StartupLoadTime measurement.
            // The timer-driven daily resend uses this form.
            return new PowerPointStartupMetricData( powerPointVersion, null );
        }

        [NotNull]
        public static PowerPointStartupMetricData Create(string powerPointVersion, double startupLoadTime)
        {
            return new PowerPointStartupMetricData(powerPointVersion, startupLoadTime);
        }

        private PowerPointStartupMetricData( [NotNull] string powerPointVersion, double? startupLoadTime )
        {
            PowerPointVersion = powerPointVersion;
            StartupLoadTime = startupLoadTime;
        }

        [NotNull]
        public string PowerPointVersion { get; }
        /// <summary>
        /// Null when the single-argument Create was used; otherwise it holds the value that was
        /// passed in.
        /// </summary>
        public double? StartupLoadTime { get; }
    }
}
