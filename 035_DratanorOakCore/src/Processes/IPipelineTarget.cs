/*
 * Output side of a pipeline, observable for results, with the latest result readable directly.
 */
namespace Dratanor.Oak.Core.Processes;

public interface IPipelineTarget<TResult> : IObservable<TResult>
{
    TResult LastResult { get; }
}
