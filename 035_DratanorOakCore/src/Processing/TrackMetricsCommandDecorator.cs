/*
 * Wraps a command handler so that each completed execution posts one metrics event under a fixed
 * event type id. Handlers that report their own metric values supply them directly. For all other
 * handlers, the context data left after execution decides the event: a plain action metric if the
 * data is empty, otherwise a command metric carrying that data.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Processing;

public sealed class TrackMetricsCommandDecorator<TCommand> : ICommandHandlerDecorator<TCommand, ICommandContext>
{
    #region Constructors

    public TrackMetricsCommandDecorator(ICommandHandler<TCommand, ICommandContext> innerHandler,
                                        IMetricsTracker metricsTracker, Guid eventTypeId)
    {
        // A null handler or tracker fails here at construction instead of on first execution.
        _innerHandler = innerHandler ?? throw new ArgumentNullException(nameof(innerHandler));
        _metricsTracker = metricsTracker ?? throw new ArgumentNullException(nameof(metricsTracker));
        _eventTypeId = eventTypeId;
    }

    #endregion

    private void DispatchMetric(IMetricsData metric) => _metricsTracker.PostEvent(metric);

    #region Fields

    private readonly Guid _eventTypeId;

    private readonly ICommandHandler<TCommand, ICommandContext> _innerHandler;
    private readonly IMetricsTracker _metricsTracker;

    #endregion

    #region ICommandHandlerDecorator<TCommand, ICommandContext>

    public void Execute(TCommand command, ICommandContext commandContext)
    {
        // Only one of the two Execute calls runs, so the inner handler executes once on either
        // path.
        if (_innerHandler is ITrackMetricsCommandHandler<TCommand, ICommandContext> trackable)
        {
            var execData = trackable.Execute(command, commandContext);
            DispatchMetric(CommandMetricData.Create(_eventTypeId, execData.Values));
        }
        else
        {
            // If execution throws, no metric is posted, because dispatch only happens after
            // execution.
            _innerHandler.Execute(command, commandContext);
            var data = commandContext.Data;
            // Empty context data leaves nothing to report beyond the action itself, so only the
            // event type id is sent.
            if (data.IsEmpty)
            {
                DispatchMetric(ActionMetricData.Create(_eventTypeId));
            }
            else
            {
                DispatchMetric(CommandMetricData.Create(_eventTypeId, data));
            }
        }
    }

    public ICommandHandlerBase<TCommand,ICommandContext> Inner => _innerHandler;

    #endregion
}
