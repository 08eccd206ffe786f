/*
 * Sends SQL import requests through a blocking queue to a worker started on the background
 * scheduler. Each request waits on its own TaskCompletionSource. The worker runs the imports one
 * after another and completes each source with a result, a cancellation or an exception. The
 * caller then turns the result into dense external data stamped with the current UTC time.
 */
using System.Collections.Concurrent;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;

using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.SqlDatabase;
using Dratanor.Oak.Core.Threading;
using Dratanor.Oak.Core.Exceptions;

namespace Dratanor.Oak.Core.DataImport.SqlDatabase;

public sealed class SqlDataFetcher : ISqlDataFetcher
{
    /// <summary>
    /// Carries one queued request from the caller to the worker, together with the source the
    /// caller awaits.
    /// </summary>
    private sealed record Intermediary(ISqlImportDefinition ImportDefinition
        , TaskCompletionSource<Dratanor.Data.SqlDataImportResult> Tcs
        , CancellationToken CancellationToken);

    private readonly ISqlImporter _sqlImporter;
    private readonly IBackgroundScheduler _scheduler;
    /// <summary>
    /// Shared between callers and the worker. Dispose releases it.
    /// </summary>
    private readonly BlockingCollection<Intermediary> _queue = new();

    public SqlDataFetcher(IBackgroundScheduler scheduler, ISqlImporter sqlImporter)
    {
        _scheduler = scheduler;
        _sqlImporter = sqlImporter;
    }

    private async Task<ExternalData> FetchCore(ISqlImportDefinition importDefinition, CancellationToken cancellationToken)
    {
        var tcs = new TaskCompletionSource<Dratanor.Data.SqlDataImportResult>();
        var intermediary = new Intermediary(importDefinition, tcs, cancellationToken);

        // If the token fires while the request is queued or running, the awaited task is cancelled
        // and the await throws. The registration is removed once the method returns.
        using var registration = cancellationToken.Register(OnCancelled, intermediary);

        // If the token is already cancelled, Add throws, so nothing is queued and no worker is
        // scheduled.
        _queue.Add(intermediary, cancellationToken);
        // A worker is scheduled for every request, even when another worker may still be draining
        // the queue.
        Run();
        var result = await tcs.Task.ConfigureAwait(false);

        var data = result.Data.ToDenseDataStorage();
        return new ExternalData(data, DateTime.UtcNow);
    }

    private static void OnCancelled(object? state)
    {
        if (state is Intermediary intermediary)
        {
            intermediary.Tcs.TrySetCanceled();
        }
    }

    private void Run()
    {
        _scheduler.ScheduleAsync(this, async (_, state, _) =>
        {
            await state.RunCore();
            return Disposable.Empty;
        });
    }

    private async Task RunCore()
    {
        // The worker waits up to 1000 ms for each next item, so it ends only after the queue has
        // stayed empty for a second.
        while (_queue.TryTake(out var item, 1000))
        {
            var importDefinition = item.ImportDefinition;
            var tcs = item.Tcs;

            // Requests cancelled while waiting in the queue are skipped without calling the
            // importer.
            if (item.CancellationToken.IsCancellationRequested)
            {
                tcs.TrySetCanceled();
                continue;
            }

            try
            {
                // Only TrySet calls are used, so a source that was already cancelled through the
                // registration is left unchanged.
                var result = await _sqlImporter.Import(importDefinition);
                tcs.TrySetResult(result);
            }
            catch (UserViewableException e)
            {
                tcs.TrySetException(e);
            }
            catch (Exception e)
            {
                // A UserViewableException reaches the caller as it is. Any other error is wrapped
                // with a generic message, and the original is kept as the inner exception.
                tcs.TrySetException(new InvalidOperationException("An error occurred while fetching SQL data.", e));
            }
        }
    }

    public async Task<ExternalData> FetchAsync(ISqlImportDefinition importDefinition, CancellationToken cancellationToken)
    {
        return await FetchCore(importDefinition, cancellationToken);
    }

    public void Dispose()
    {
        _queue.Dispose();
    }
}
