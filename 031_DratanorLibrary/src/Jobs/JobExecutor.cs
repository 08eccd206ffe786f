using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Library.Jobs;
/// <summary>
/// Async task that executes a job state.
/// </summary>
/// <typeparam name="T">The type of the model.</typeparam>
/// <param name="ct">A cancellation token.</param>
/// <returns>An awaitable task with the <see cref="JobResult{T}"/>.</returns>
public delegate ValueTask<JobResult<T>> JobExecutor<T>(CancellationToken ct);
