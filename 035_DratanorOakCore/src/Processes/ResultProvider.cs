/*
 * Holds the latest TResult and pushes each broadcast result to plain observers and to background
 * handlers, which work in a begin phase and an end phase. Broadcast stores the result first. It
 * then starts every background begin phase, calls each observer in subscription order, and finally
 * waits on each begin task before passing its state to that handler's end phase. Both subscriber
 * lists are immutable and are replaced on every change, and their combined size is published
 * through a BehaviorSubject.
 */
using Dratanor.Oak.Core.DocumentModel;
using System.Collections.Immutable;
using System.Reactive.Subjects;

namespace Dratanor.Oak.Core.Processes;

public sealed class ResultProvider<TResult> : IResultBroadcaster<TResult>
{
    ImmutableList<IBackgroundHandlerWrapper> _backgroundHandlers = ImmutableList<IBackgroundHandlerWrapper>.Empty;
    ImmutableList<IObserver<TResult>> _handlers = ImmutableList<IObserver<TResult>>.Empty;
    /// <summary>
    /// Starts at zero. As a BehaviorSubject, it hands its current count to each new subscriber of
    /// SubscriberCount.
    /// </summary>
    readonly BehaviorSubject<int> _subscriberCount = new(0);

    public ResultProvider(TResult initialResult) => LastResult = initialResult;

    public TResult LastResult { get; private set; }

    void InvalidateCount() => _subscriberCount.OnNext(_handlers.Count + _backgroundHandlers.Count);

    void NotifyHandlers(TResult result)
    {
        // ToImmutableArray starts every HandleBegin before any observer runs; a lazy Select would
        // delay them until the loop below.
        var pendingResults = _backgroundHandlers
            .Select(handler => (handler, state: handler.HandleBegin(result)))
            .ToImmutableArray();

        foreach (var handler in _handlers)
        {
            handler.OnNext(result);
        }

        foreach (var (handler, pending) in pendingResults)
        {
            // Blocks the broadcasting thread until the begin task finishes. If that task did not
            // complete successfully, Result throws, and the remaining end phases do not run.
            var state = pending.Result;
            handler.HandleEnd(result, state);
        }
    }

    public void Broadcast(TResult result)
    {
        LastResult = result;
        NotifyHandlers(result);
    }

    public void Subscribe(IObserver<TResult> observer)
    {
        _handlers = _handlers.Add(observer);
        InvalidateCount();
    }

    public void Subscribe<TData>(IResultBackgroundHandler<TResult, TData> handler)
    {
        _backgroundHandlers = _backgroundHandlers.Add(new BackgroundHandlerWrapper<TData>(handler));
        InvalidateCount();
    }

    public IObservable<int> SubscriberCount() => _subscriberCount;

    public void Unsubscribe(IObserver<TResult> observer)
    {
        var oldHandlers = _handlers;
        _handlers = _handlers.Remove(observer);
        // Remove drops the first equal entry. An unchanged count means the observer was never
        // subscribed.
        if (oldHandlers.Count == _handlers.Count)
            throw new KeyNotFoundException($"Could not find a subscribed handler matching {observer}");

        InvalidateCount();
    }

    public void Unsubscribe<TData>(IResultBackgroundHandler<TResult, TData> handler)
    {
        var oldHandlers = _backgroundHandlers;
        // A new wrapper matches the stored one through wrapper equality, which compares the
        // wrapped handlers.
        _backgroundHandlers = _backgroundHandlers.Remove(new BackgroundHandlerWrapper<TData>(handler));
        if (oldHandlers.Count == _backgroundHandlers.Count)
            throw new KeyNotFoundException($"Could not find a subscribed handler matching {handler}");

        InvalidateCount();
    }

    interface IBackgroundHandlerWrapper : IEquatable<IBackgroundHandlerWrapper>
    {
        Task<object?> HandleBegin(TResult result);
        void HandleEnd(TResult result, object? state);
    }

    class BackgroundHandlerWrapper<TData>(IResultBackgroundHandler<TResult, TData> handler) : IBackgroundHandlerWrapper
    {
        readonly IResultBackgroundHandler<TResult, TData> _handler = handler;

        public bool Equals(IBackgroundHandlerWrapper? other) => other is BackgroundHandlerWrapper<TData> o && object.Equals(_handler, o._handler);
        public override bool Equals(object? obj) => Equals(obj as IBackgroundHandlerWrapper);

        /// <summary>
        /// Every wrapper hashes alike, which stays consistent with Equals comparing the wrapped
        /// handler.
        /// </summary>
        public override int GetHashCode() => 0;

        /// <summary>
        /// With OnlyOnRanToCompletion, a faulted or canceled handler task makes this continuation
        /// canceled, so reading its Result later throws.
        /// </summary>
        public Task<object?> HandleBegin(TResult result)
            => _handler.HandleBegin(result)
                .ContinueWith(t => (object?)t.Result, TaskContinuationOptions.OnlyOnRanToCompletion);

        public void HandleEnd(TResult result, object? state)
        {
            // Accepts a TData state, or null when TData itself allows null. For example, if TData
            // is int, a null state throws, because default(int) is 0 and not null.
            var dataState = state is TData typed
                ? typed
                : state is null && default(TData) is null
                    ? default(TData)!
                    : throw new InvalidOperationException($"Ecpected data of type {typeof(TData)}, but got {state?.GetType()}");

            _handler.HandleEnd(result, dataState);
        }
    }
}
