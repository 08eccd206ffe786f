/*
 * Wraps a history command handler so that each successful Execute also sends a metrics event with
 * the data given at construction. The inner handler runs first; only when it returns does
 * SendEvent start, and its task is handed to Async.Forget rather than awaited.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Library.Asynchronous;


namespace Dratanor.Oak.Core.Behavior.Commands
{
    internal sealed class TrackMetricsHistoryCommandDecorator<TCommand>
        : IHistoryCommandHandler<TCommand>
    {
        public TrackMetricsHistoryCommandDecorator(
            IHistoryCommandHandler<TCommand> innerHandler,
            IMetricsTracker metricsTracker,
            IMetricsData data)
        {
            // The handler and tracker are required; data is not checked and is sent as given.
            if (innerHandler == null)
            {
                throw new ArgumentNullException(nameof(innerHandler));
            }

            if (metricsTracker == null)
            {
                throw new ArgumentNullException(nameof(metricsTracker));
            }

            _innerHandler = innerHandler;
            _metricsTracker = metricsTracker;
            _data = data;
        }

        public void Execute(TCommand command, IHistoryCommandContext ctx)
        {
            _innerHandler.Execute(command, ctx);
            Async.Forget(_metricsTracker.SendEvent(_data));
        }

        private readonly IMetricsData _data;

        private readonly IHistoryCommandHandler<TCommand> _innerHandler;

        private readonly IMetricsTracker _metricsTracker;
    }
}
