/*
 * A no-op tracker: SendEvent ignores the metric data and returns an already completed task.
 */
using System.Threading.Tasks;

using Dratanor.Analytics;
using JetBrains.Annotations;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics
{
    public sealed class EmptyMetricsTracker : IMetricsTracker
    {
        public Task SendEvent( [NotNull] IMetricsData metricsData ) => Task.FromResult( true );
    }
}
