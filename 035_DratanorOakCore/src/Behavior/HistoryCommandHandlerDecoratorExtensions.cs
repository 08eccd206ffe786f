/*
 * Extension methods that wrap a history handler in another history handler. Because each returns
 * the same interface it receives, calls can be chained.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior.Commands;
using System.Runtime.CompilerServices;

namespace Dratanor.Oak.Core.Behavior
{
    public static class HistoryCommandHandlerDecoratorExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static IHistoryCommandHandler<TCommand> Decorate<TCommand>(this IHistoryCommandHandler<TCommand> h, 
            IMetricsTracker t, IMetricsData d)
        {
            // The tracker and the data are handed to the wrapper together with the inner handler.
            return new TrackMetricsHistoryCommandDecorator<TCommand>(h, t, d);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static IHistoryCommandHandler<TCommand> Decorate<TCommand>(this IHistoryCommandHandler<TCommand> h, 
            IProgressRecorder r)
        {
            // The returned wrapper holds the recorder and the inner handler.
            return new ProgressRecorderHistoryCommandDecorator<TCommand>(h, r);
        }
    }
}
