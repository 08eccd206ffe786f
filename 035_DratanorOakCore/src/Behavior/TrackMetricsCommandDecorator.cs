/*
 * Runs an inner command handler and then sends one analytics event tagged with the configured
 * event type id. A handler that implements ITrackMetricsCommandHandler returns a result whose
 * values go into a CommandMetricData; any other handler produces a plain ActionMetricData.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Library.Asynchronous;

namespace Dratanor.Oak.Core.Behavior {
   public sealed class TrackMetricsCommandDecorator<TCommand, TCommandContext>
    : ICommandHandler<TCommand, TCommandContext>
    where TCommandContext : ICommandContext {
    #region Private Data Members

    private readonly Guid _eventTypeId;

    private readonly ICommandHandler<TCommand, TCommandContext>
        _innerHandler;

    private readonly IMetricsTracker _metricsTracker;

    #endregion

    #region Private Methods

    private void DispatchMetric(IMetricsData metric) {
        // Forget discards the returned task, so Execute does not wait for the event to be sent.
        _metricsTracker.SendEvent(metric).Forget();
    }

    #endregion

    #region Public Methods

    public TrackMetricsCommandDecorator(
        ICommandHandler<TCommand, TCommandContext> innerHandler,
        IMetricsTracker metricsTracker,
        Guid eventTypeId) {
        _innerHandler = innerHandler
                        ?? throw new ArgumentNullException(
                            nameof(innerHandler));

        _metricsTracker = metricsTracker
                          ?? throw new ArgumentNullException(
                              nameof(metricsTracker));

        _eventTypeId = eventTypeId;
    }


    public void Execute(TCommand command, TCommandContext commandContext) {
        // The metric is sent only after the inner call returns, so a handler that throws sends
        // nothing.
        if (_innerHandler is ITrackMetricsCommandHandler<TCommand,
            TCommandContext> trackerCommandHandler) {
            var commandResult =
                trackerCommandHandler.Execute(command, commandContext);

            DispatchMetric(
                CommandMetricData.Create(_eventTypeId, commandResult.Values));

            // Returning here keeps the command from running a second time through the plain path
            // below.
            return;
        }

        _innerHandler.Execute(command, commandContext);

        DispatchMetric(ActionMetricData.Create(_eventTypeId));
    }

    #endregion
}
}
