using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Provides extension methods for observing pipeline targets.
/// </summary>
public static class PipelineTargetExtensions
{
    /// <summary>
    /// Emits once for each subsequent changed value, skipping the current one.
    /// </summary>
    /// <typeparam name="TResult">The type of the pipeline result type.</typeparam>
    /// <param name="pipeline">The pipeline to observe.</param>
    /// <returns>An observable sequence of unit values, one for each change.</returns>
    public static IObservable<Unit> OnChanged<TResult>(this IPipelineTarget<TResult> pipeline) =>
        pipeline.Skip(1).Select(_ => Unit.Default);

    /// <summary>
    /// The subscriptions of each result handler, by the pipeline it listens to.
    /// </summary>
    private static readonly ConditionalWeakTable<object, Dictionary<object, IDisposable>> s_handlerSubscriptions = new();

    /// <summary>
    /// The handler gets each later result, not the one the pipeline holds now (a pipeline hands
    /// that to a new observer first); handlers that need it read LastResult. Subscribing a handler
    /// twice to one pipeline subscribes it once.
    /// </summary>
    public static void Subscribe<TResult>(this IPipelineTarget<TResult> pipeline, IResultHandler<TResult> handler)
    {
        var subscriptions = s_handlerSubscriptions.GetOrCreateValue(handler);
        lock (subscriptions)
        {
            if (!subscriptions.ContainsKey(pipeline))
            {
                subscriptions.Add(pipeline, pipeline.Skip(1).Subscribe(handler.Handle));
            }
        }
    }

    public static void Unsubscribe<TResult>(this IPipelineTarget<TResult> pipeline, IResultHandler<TResult> handler)
    {
        if (!s_handlerSubscriptions.TryGetValue(handler, out var subscriptions))
        {
            return;
        }

        lock (subscriptions)
        {
            if (subscriptions.Remove(pipeline, out var subscription))
            {
                subscription.Dispose();
            }
        }
    }
}

/// <summary>
/// Provides extension methods for project pipelines.
/// </summary>
public static class ProjectPipelineExtensions
{
    /// <summary>
    /// Executes the specified project process with the pipeline's most recent input project and pushes the resulting
    /// project onto the pipeline for further processing.
    /// </summary>
    /// <param name="pipeline">The project pipeline to which the resulting project will be pushed. Cannot be null.</param>
    /// <param name="projectProcess">The project process to execute using the pipeline's most recent input project. Cannot be null.</param>
    public static void Push(this IProjectPipeline pipeline, IProcess<Project, Project> projectProcess)
    {
        // LastInput is read before the push, so the process sees the most recent input project
        // rather than the pipeline's processed result. A null pipeline or process fails on this
        // dereference before anything is pushed.
        pipeline.Push(projectProcess.Resolve(pipeline.LastInput));
    }
}
