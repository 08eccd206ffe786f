/*
 * HandleBegin produces data from a result asynchronously; HandleEnd then receives a result
 * together with that data.
 */
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Processes;

public interface IResultBackgroundHandler<TResult, TData>
{
    Task<TData> HandleBegin(TResult result);
    void HandleEnd(TResult result, TData data);
}
