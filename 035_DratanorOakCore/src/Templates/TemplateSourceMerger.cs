/*
 * Merges several asynchronous streams of template pointers into one stream ordered by the filter's
 * pointer comparer. InitializeSource advances one source's enumerator and returns either its next
 * pointer or the exception it raised. Advances still in flight are kept in a dictionary keyed by
 * their task, and pointers that are ready wait in a sorted set. After a pointer is yielded, only
 * its own source is advanced again. MergeCore wraps this lazy merge in a container that lists
 * every source's crate keys, and no source is read until that stream is enumerated.
 */
using System.Runtime.CompilerServices;

namespace Dratanor.Oak.Core.Templates;

/// <summary>Merges multiple templates sources into one</summary>
public class TemplateSourceMerger : ITemplateSourceMerger
{
    private sealed record QueueItem(ITemplatePointer TemplatePointer, TemplateSourceMerger.SourceEnumerator Source)
    {
        /// <summary>
        /// Ties between equal pointers go to the source that comes earlier in the sources array.
        /// </summary>
        public int SourceOrder => Source.SourceOrder;
    }

    private class QueueItemComparer : IComparer<TemplateSourceMerger.QueueItem>
    {
        private readonly TemplatePointerComparer _comparer;

        public QueueItemComparer(TemplateFilter filter)
        {
            _comparer = new TemplatePointerComparer(filter);
        }

        public int Compare(TemplateSourceMerger.QueueItem x, TemplateSourceMerger.QueueItem y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            // Each source has at most one item in the set at a time, so tie-breaking on
            // SourceOrder keeps equal pointers from different sources from being dropped as
            // duplicates.
            var i = _comparer.Compare(x.TemplatePointer, y.TemplatePointer);
            if (i == 0)
            {
                return x.SourceOrder.CompareTo(y.SourceOrder);
            }
            return i;
        }
    }


    private sealed record SourceEnumerator(
        MergedTemplatePointerContainer Source,
        IAsyncEnumerator<ITemplatePointer> Enumerator,
        int SourceOrder);

    private sealed record InitialQueueItemResult(
        TemplateSourceMerger.SourceEnumerator Source,
        TemplateSourceMerger.QueueItem Item,
        Exception Error
    );

    private static async IAsyncEnumerable<ITemplatePointer> MergeCoreCore(
        MergedTemplatePointerContainer[] sources,
        TemplateFilter filter,
        Action<(ICrateKey[] CrateKeys, Exception Error)>? onError,
        bool yieldBeforeAllSourcesReady,
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // The linked source lets the finally block cancel pending MoveNextAsync calls without
        // cancelling the caller's token.
        using var sourceCancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        var q = new SortedSet<TemplateSourceMerger.QueueItem>(new TemplateSourceMerger.QueueItemComparer(filter));

        var enumerators = sources.Select((source, sourceOrder) => new TemplateSourceMerger.SourceEnumerator(
            source,
            source.TemmplatePointers.GetAsyncEnumerator(sourceCancellation.Token),
            sourceOrder)).ToArray();

        // Starts the first MoveNextAsync on every source at once, keyed by its task, with the
        // source as the value.
        var initial = enumerators.ToDictionary(InitializeSource, source => source);

        try
        {
            while (initial.Count > 0 || q.Count > 0)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var completed = initial.Keys.Where(task => task.IsCompleted).ToArray();
                // Waits only when no advance has finished and there is nothing that can be yielded
                // yet. For example, in the default mode with three sources where two are ready, it
                // still waits for the third, because it might hold the smallest pointer.
                if (completed.Length == 0 && initial.Count > 0 && (q.Count == 0 || !yieldBeforeAllSourcesReady))
                {
                    //nothing in source is yet ready, wait for one of the sources to complete
                    await Task.WhenAny(initial.Keys)
                        .ConfigureAwait(false);
                    continue;
                }

                foreach (var task in completed)
                {
                    var enumerator = initial[task];
                    initial.Remove(task);
                    // The task has already completed, and InitializeSource reports failures as
                    // values, so this await neither blocks nor throws.
                    var (_, item, error) = await task.ConfigureAwait(false);
                    if (error != null)
                    {
                        // Without a handler, a source error ends the whole merge; with one, the
                        // failing source is dropped and the others continue. A null item means the
                        // source is exhausted.
                        if (onError == null)
                        {
                            throw error;
                        }

                        onError((enumerator.Source.CrateKeys, error) );
                    }
                    else if (item != null)
                    {
                        q.Add((item));
                    }
                }

                // In the default mode, nothing is yielded while any source is still advancing.
                if (q.Count == 0 || !yieldBeforeAllSourcesReady && initial.Count > 0)
                {
                    continue;
                }

                var next = q.Min;
                q.Remove(next);
                yield return next.TemplatePointer;

                // Only the yielded item's source is advanced, so each source keeps at most one
                // entry across the dictionary and the set.
                initial.Add(TemplateSourceMerger.InitializeSource(next.Source), next.Source);
            }
        }
        finally
        {
            // Runs even when the consumer stops early. Cancelling first lets pending advances stop
            // before their enumerators are disposed.
            sourceCancellation.Cancel();
            foreach (var enumerator in enumerators)
            {
                await enumerator.Enumerator.DisposeAsync();
            }
        }
    }

    /// <summary>
    /// Returns a null item when the source is exhausted, and catches exceptions so that the task
    /// completes instead of faulting.
    /// </summary>
    private static async Task<InitialQueueItemResult> InitializeSource(SourceEnumerator source)
    {
        try
        {
            var item = await source.Enumerator.MoveNextAsync().ConfigureAwait(false)
                ? new TemplateSourceMerger.QueueItem(source.Enumerator.Current, source)
                : null;
            return new InitialQueueItemResult(source, item, null);
        }
        catch (Exception error)
        {
            return new InitialQueueItemResult(source, null, error);
        }
    }

    public MergedTemplatePointerContainer MergeCore(MergedTemplatePointerContainer[] sources,
        TemplateFilter filter, Action<(ICrateKey[] CrateKeys, Exception Error)>? onError = null, bool yieldBeforeAllSourcesReady = false)
    {
        // Crate keys are concatenated in source order, with duplicates kept.
        return new MergedTemplatePointerContainer(sources.SelectMany(x => x.CrateKeys).ToArray(),
            MergeCoreCore(sources, filter, onError, yieldBeforeAllSourcesReady));
    }
}
