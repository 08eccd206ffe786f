/*
 * Runs submitted jobs one at a time, in the order they reach a channel, on one consumer task
 * started by the constructor. RunAsync marks each job Pending and writes a work item carrying its
 * own completion source. It then awaits those completions and returns the results in the caller's
 * order. The consumer reports Running and the final result to each job's container, then completes
 * the source. Several RunAsync calls may write at once, so their jobs can interleave in the queue.
 * DisposeAsync cancels the consumer and waits for it, and the consumer fails whatever is still
 * queued.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace Dratanor.Library.Jobs;

public sealed class SequentialJobScheduler<TModel> : IJobScheduler<TModel>, IAsyncDisposable
{
    private readonly Channel<JobWorkItem> _channel;
    private readonly CancellationTokenSource _cts = new();
    private readonly Task _consumerTask;
    private readonly IJobRunner<TModel> _jobRunner;
    private int _isDisposed;

    public SequentialJobScheduler(
        IJobRunner<TModel> jobRunner,
        int? boundedCapacity = 1024
    )
    {
        _jobRunner = jobRunner;
        // A null or non-positive capacity selects an unbounded channel. Otherwise, with FullMode
        // Wait, a writer waits in WriteAsync until the consumer frees room. SingleReader holds
        // because only ConsumeAsync reads.
        _channel = boundedCapacity is > 0
            ? Channel.CreateBounded<JobWorkItem>(
                new BoundedChannelOptions(boundedCapacity.Value)
                {
                    SingleReader = true,
                    SingleWriter = false,
                    FullMode = BoundedChannelFullMode.Wait
                }
            )
            : Channel.CreateUnbounded<JobWorkItem>(
                new UnboundedChannelOptions
                {
                    SingleReader = true,
                    SingleWriter = false
                }
            );

        _consumerTask = Task.Run(() => ConsumeAsync(_cts.Token));
    }

    public async ValueTask DisposeAsync()
    {
        // Only the first call proceeds; later or concurrent calls return at once.
        if (Interlocked.Exchange(ref _isDisposed, 1) != 0)
        {
            return;
        }

        // Cancelling before completing the writer stops the consumer between jobs even if items
        // remain. A job already inside the runner never receives the token, so it finishes before
        // the await below returns.
        _cts.Cancel();

        _channel.Writer.TryComplete();

        try
        {
            await _consumerTask.ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // ignore
        }
        finally
        {
            _cts.Dispose();
        }
    }

    public async Task<JobCollectionResult<TModel>>
        RunAsync(ImmutableArray<JobDefinition<TModel>> jobs)
    {
        ThrowIfDisposed();

        if (jobs.IsDefaultOrEmpty)
        {
            return new JobCollectionResult<TModel>([]);
        }

        foreach (JobDefinition<TModel> job in jobs)
        {
            job.Container.UpdateJobStatus(JobResult<TModel>.Pending(job.Model));
        }

        var tcsList = new TaskCompletionSource<JobResult<TModel>>[jobs.Length];
        
        for (int i = 0; i < jobs.Length; i++)
        {
            ThrowIfDisposed();
            
            // Continuations run asynchronously, so the consumer's TrySetResult does not run the
            // awaiting caller's code inline and stall the queue.
            var tcs = new TaskCompletionSource<JobResult<TModel>>(
                TaskCreationOptions.RunContinuationsAsynchronously
            );

            tcsList[i] = tcs;

            var item = new JobWorkItem(jobs[i], tcs);

            await _channel.Writer.WriteAsync(item, _cts.Token).ConfigureAwait(false);
        }

        var results = new JobResult<TModel>[jobs.Length];
        
        // Awaiting in index order keeps the results aligned with the input, even when later
        // completions are already set.
        for (int i = 0; i < jobs.Length; i++)
        {
            results[i] = await tcsList[i].Task.ConfigureAwait(false);
        }

        return new JobCollectionResult<TModel>(results.ToImmutableArray());
    }

    private async Task ConsumeAsync(CancellationToken ct)
    {
        try
        {
            ChannelReader<JobWorkItem> reader = _channel.Reader;
            
            while (await reader.WaitToReadAsync(ct).ConfigureAwait(false))
            {
                // Cancellation is checked between jobs. WaitToReadAsync returns false once the
                // writer is completed and the channel is empty, which ends the loop.
                while (!ct.IsCancellationRequested && reader.TryRead(out JobWorkItem item))
                {
                    await ExecuteOneAsync(item, ct).ConfigureAwait(false);
                }
            }
        }
        catch (OperationCanceledException)
        {
            // scheduler canceled
        }
        finally
        {
            // Items left after cancellation are reported as Failed with a TaskCanceledException,
            // both to their container and to the waiting RunAsync call.
            while (_channel.Reader.TryRead(out JobWorkItem item))
            {
                var canceled = new JobResult<TModel>(
                    item.Job.Model,
                    JobStatus.Failed,
                    new TaskCanceledException("Scheduler shutting down.")
                );
                
                item.Job.Container.UpdateJobStatus(canceled);
                
                item.Completion.TrySetResult(canceled);
            }
        }
    }

    private async Task ExecuteOneAsync(JobWorkItem item, CancellationToken ct)
    {
        JobDefinition<TModel> job = item.Job;

        try
        {
            job.Container.UpdateJobStatus(JobResult<TModel>.Running(job.Model));

            JobResult<TModel> result = await _jobRunner.RunAsync(job.Model).ConfigureAwait(false);

            job.Container.UpdateJobStatus(result);

            item.Completion.TrySetResult(result);
        }
        catch (Exception ex)
        {
            var failed = JobResult<TModel>.Failed(job.Model, ex);
            
            job.Container.UpdateJobStatus(failed);
            
            item.Completion.TrySetResult(failed);
        }
    }

    private void ThrowIfDisposed()
    {
        if (Volatile.Read(ref _isDisposed) != 0)
        {
            throw new ObjectDisposedException(nameof(SequentialJobScheduler<TModel>));
        }
    }

    private readonly record struct JobWorkItem(
        JobDefinition<TModel> Job,
        TaskCompletionSource<JobResult<TModel>> Completion
    );
}
