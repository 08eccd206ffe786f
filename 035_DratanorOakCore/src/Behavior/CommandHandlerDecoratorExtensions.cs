/*
 * Wraps a command handler in a decorator that either tracks metrics under an event type id or
 * records progress; since each result is again a handler, calls chain, and the last one applied is
 * outermost.
 */
using Dratanor.Analytics;
using System;
using System.Runtime.CompilerServices;

namespace Dratanor.Oak.Core.Behavior;

public static class CommandHandlerDecoratorExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ICommandHandler<TCommand, ICommandContext> Decorate<TCommand>(this ICommandHandler<TCommand, ICommandContext> h, IMetricsTracker t, Guid eventTypeId)
    {
        return new TrackMetricsCommandDecorator<TCommand, ICommandContext>(h, t, eventTypeId);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ICommandHandler<TCommand, ICommandContext> Decorate<TCommand>(this ICommandHandler<TCommand, ICommandContext> h, IProgressRecorder r)
    {
        return new ProgressRecorderCommandDecorator<TCommand, ICommandContext>(h, r);
    }
}
