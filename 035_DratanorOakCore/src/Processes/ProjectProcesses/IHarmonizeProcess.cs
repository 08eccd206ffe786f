/*
 * Like IProcess, but Resolve also takes a second value of the same type as its source.
 */
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

public interface IHarmonizeProcess<T>
{
    T Resolve(T input, T source);
}
