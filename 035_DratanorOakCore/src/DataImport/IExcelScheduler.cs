/*
 * Rx scheduler that also runs actions or functions asynchronously with task options; it is
 * IDisposable, so its owner must dispose it.
 */
using System.Reactive.Concurrency;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.DataImport;

public interface IExcelScheduler : IScheduler, IDisposable
{
    Task InvokeAsync(Action action, TaskCreationOptions options = TaskCreationOptions.None);
    Task<TResult> InvokeAsync<TResult>(Func<TResult> func, TaskCreationOptions options = TaskCreationOptions.None);
}
