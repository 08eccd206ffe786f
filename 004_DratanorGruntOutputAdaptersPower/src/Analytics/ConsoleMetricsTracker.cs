/*
 * Discards every metric: SendEvent ignores its argument and returns an already completed task.
 */
using System.Threading.Tasks;

using Dratanor.Analytics;
using JetBrains.Annotations;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics
{
    public sealed class ConsoleMetricsTracker : IMetricsTracker
    {
        public Task SendEvent( [NotNull] IMetricsData metricsData )
        {
            return Task.FromResult(true);
        }
    }
}
