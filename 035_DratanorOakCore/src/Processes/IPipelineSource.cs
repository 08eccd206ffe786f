/*
 * Input side of a pipeline: Push hands in a new input, and LastInput reads back the latest one.
 */
namespace Dratanor.Oak.Core.Processes;

public interface IPipelineSource<TInput> where TInput : class
{
    TInput LastInput { get; }
    void Push(TInput input);
}
