using System;
using System.Reactive.Disposables;
using Dratanor.Library.Optimization;
using Dratanor.Events;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Represents a pipeline of processes that processes input into a certain output.
/// </summary>
/// <typeparam name="TInput">The input of the pipeline</typeparam>
/// <typeparam name="TOutput">The output of the pipeline</typeparam>
public sealed class Pipeline<TInput, TOutput> : IPipelineSource<TInput>, IPipelineTarget<TOutput>
   where TInput : class
   where TOutput : class
{
    private readonly IProcess<TInput, TOutput> _process;
    private readonly ResultProvider<TOutput> _resultProvider;
    private readonly SuspendService _suspendService = new SuspendService();

    /// <summary>
    /// Constructs a new instance of the <see cref="Pipeline{TInput,TOutput}"/> class.
    /// </summary>
    /// <param name="process">The pipeline process</param>
    public Pipeline(IProcess<TInput, TOutput> process, TInput initialInput)
    {
        _process = process ?? throw new ArgumentNullException(nameof(process));
        LastInput = initialInput ?? throw new ArgumentNullException(nameof(initialInput));
        // The initial input is resolved eagerly, so LastResult has a value before any subscriber
        // or push arrives.
        _resultProvider = new ResultProvider<TOutput>(process.Resolve(initialInput));

        // On resume the stored LastInput is pushed once, so the inputs that arrived while
        // suspended collapse into a single resolve using the latest one.
        _suspendService.Resumed
            .From()
            .Subscribe(_ => Push(LastInput));
    }

    /// <summary>
    /// The last input.
    /// </summary>
    public TInput LastInput { get; private set; }

    /// <summary>
    /// The last result.
    /// </summary>
    public TOutput LastResult => _resultProvider.LastResult;

    /// <summary>
    /// Previews results using a specific input without one pushing it.
    /// </summary>
    /// <param name="input">The input to use</param>
    /// <returns>The result</returns>
    public TOutput Preview(TInput input)
    {
        // Resolves without touching LastInput or broadcasting, so previews never reach
        // subscribers.
        return _process.Resolve(input);
    }

    /// <summary>
    /// Pushes a new input value into the pipeline. While the pipeline is suspended, the input is only stored.
    /// </summary>
    /// <param name="input">The input value</param>
    public void Push(TInput input)
    {
        // LastInput is stored before the suspend check so that the resume handler replays the
        // newest input and not an older one.
        LastInput = input;

        if (_suspendService.IsSuspended)
            return;

        var result = _process.Resolve(input);
        _resultProvider.Broadcast(result);
    }

    /// <inheritdoc/>
    public IDisposable Subscribe(IObserver<TOutput> observer)
    {
        _resultProvider.Subscribe(observer);
        // New observers get the current result straight away instead of waiting for the next push.
        observer.OnNext(LastResult);

        // Disposing the returned handle only unsubscribes the observer; it does not complete it.
        return Disposable.Create(() => _resultProvider.Unsubscribe(observer));
    }

    /// <summary>
    /// Subscribes to results, executes background operations on result and notifies when they should be cancelled
    /// by supplying a <see cref="CancellationToken"/>.
    /// </summary>
    /// <param name="handler">The handler to subscribe</param>
    public void Subscribe<TData>(IResultBackgroundHandler<TOutput, TData> handler)
    {
        _resultProvider.Subscribe(handler);
    }

    /// <summary>
    /// Returns the count of subscribers
    /// </summary>
    public IObservable<int> SubscriberCount()
    {
        return _resultProvider.SubscriberCount();
    }

    /// <summary>
    /// Suspends pushing new inputs to subscribers.
    /// </summary>
    public IDisposable Suspend()
    {
        // Disposing the returned handle ends this suspension, and once the service reports a
        // resume the latest input is pushed.
        return _suspendService.Suspend();
    }

    /// <summary>
    /// Unsubscribes from a subscriber.
    /// </summary>
    /// <param name="handler">The handler to unsubscribe</param>
    public void Unsubscribe<TData>(IResultBackgroundHandler<TOutput, TData> handler)
    {
        _resultProvider.Unsubscribe(handler);
    }
}
