/*
 * Reactive scheduler with the same three InvokeAsync overloads as ISpellCheckScheduler: a
 * task-returning function, a function returning a task of a result, or a plain function, each with
 * a cancellation token.
 */
using System.Reactive.Concurrency;

namespace Dratanor.Oak.Core.Threading;

public interface ITemplatePreviewScheduler : IScheduler
{
	Task InvokeAsync(Func<Task> func, CancellationToken cancellationToken);

	Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> func, CancellationToken cancellationToken);

	Task<TResult> InvokeAsync<TResult>(Func<TResult> func, CancellationToken cancellationToken);
}
