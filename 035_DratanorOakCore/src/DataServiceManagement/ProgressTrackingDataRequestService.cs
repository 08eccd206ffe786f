/*
 * Wraps a data request service so that every fetch also drives a progress recording. The
 * single-key fetch reports 0 of 1 before awaiting and 1 of 1 afterwards, even if the fetch fails.
 * The batch fetch returns the inner tasks straight away and, in the background, bumps a shared
 * counter as each task settles and reports the running count.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Diagnostics;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// Decorator that reports progress while delegating to <see cref="IDataRequestService"/>.
/// </summary>
public sealed class ProgressTrackingDataRequestService(
    IDataRequestService dataRequestService,
    IProgressRecorder progressRecorder)
    : IDataRequestService
{
    private readonly IDataRequestService _dataRequestService = dataRequestService;
    private readonly IProgressRecorder _progressRecorder = progressRecorder;

    private static async Task ReportCore(FetchOperation fetch, Task job, IProgressRecording progress)
    {
        // Failures are swallowed so a faulted or cancelled fetch still counts as finished and does
        // not stop the other reports; callers see errors through the returned tasks themselves.
        try { await job; }
        catch { }
        // Interlocked increment keeps the count right when tasks complete concurrently; with 3
        // tasks, the second to finish reports 2.
        var completed = fetch.Incremement();

        var newState = ProgressState.Create(fetch.ProgressString, completed);

        progress.Report(newState);
    }

    private async Task Report(ImmutableArray<Task> data)
    {
        using var progress = _progressRecorder.Record();

        var progressWithTotal = progress.WithTotal(data.Length);

        var operation = new FetchOperation(data.Length);

        await Task.WhenAll(data.Select(x => ReportCore(operation, x, progressWithTotal)));
    }

    public async Task FetchAsync(DataServiceKey dataServiceKey, CancellationToken cancellationToken)
    {
        using var progress = _progressRecorder.Record();

        var progressWithTotal = progress.WithTotal(1);

        progressWithTotal.Report(0);

        try
        {
            await _dataRequestService.FetchAsync(dataServiceKey, cancellationToken);
            return;
        }
        finally
        {
            progressWithTotal.Report(1);
        }
    }

    public ImmutableArray<Task> Fetch(ImmutableArray<DataServiceKey> requests, CancellationToken cancellationToken)
    {
        using var profile = Profiler.NewProfilingSession($"Fetching {requests.Length} data requests");

        var tasks = _dataRequestService.Fetch(requests, cancellationToken);

        // Not awaited, so callers get the tasks at once; the recording opened in Report lives
        // until all tasks settle.
        _ = this.Report(tasks);

        return tasks;
    }

    private sealed class FetchOperation(int total)
    {
        private int _completed = 0;

        public string ProgressString => $"Checking data - {_completed} / {Total}";

        public int Total { get; } = total;

        public int Incremement()
        {
            return Interlocked.Increment(ref _completed);
        }
    }
}
