using System;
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
