/*
 * Single-step transform contract: Resolve maps one input to one output.
 */
namespace Dratanor.Oak.Core.Processes;

public interface IProcess<TInput, TOutput>
{
    TOutput Resolve(TInput input);
}
