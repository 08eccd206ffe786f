using System.Threading.Tasks;

namespace Dratanor.Analytics
{
    /// <summary>
    /// Indicates an object that is capable of tracking usage metrics.
    /// </summary>
    public interface IMetricsTracker
    {
        /// <summary>
        /// Post a metrics event to the metrics queue for asynchronous write to event log.
        /// </summary>
        /// <param name="metricsData">Instance of a metric data object</param>
        /// <remarks>Unless a tracker queues by itself, this starts <see cref="SendEvent"/> without waiting for it.</remarks>
        void PostEvent(IMetricsData metricsData) => _ = SendEvent(metricsData);

        /// <summary>
        /// Synchronously sends a metrics event to the server for real-time processing
        /// </summary>
        /// <param name="metricsData">Instance of a metric data object</param>
        Task SendEvent(IMetricsData metricsData);
    }
}
