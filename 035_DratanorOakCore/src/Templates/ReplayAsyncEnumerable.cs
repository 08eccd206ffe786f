using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Thread-safe replayable async-sequence decorator that buffers values as they are produced.  <br />
/// Consumers use the public <see cref="GetAsyncEnumerator"/> method to enumerate the sequence,
/// and the first consumer initiates filling the buffer.  Further enumeration will return
/// the results from the buffer, without doing another source request, and consumers also wait for
/// the current result to be copied to the buffer before returning the item. <br />
/// The <see cref="DisposeAsync"/> method cancels and stops the source enumerator and marks the
/// sequence as completed, so no further items are requested from the source.
/// </summary>
/// <typeparam name="T">Type contained in the source sequence</typeparam>
internal sealed class ReplayAsyncEnumerable<T> : IAsyncEnumerable<T>, IAsyncDisposable
{
    private readonly IAsyncEnumerable<T> _source;
    private IAsyncEnumerator<T>? _sourceEnumerator;
    private ExceptionDispatchInfo? _error;
    private bool _completed;

    private readonly List<T> _items = [];
    private readonly CancellationTokenSource _lifetime = new();
    private readonly SemaphoreSlim _moveNextGate = new(1, 1);
    private readonly Lock _syncRoot = new();

    /// <summary>
    /// Create a new replay decorator around the source sequence, to be able to enumerate
    /// the source multiple times without actually doing multiple sourcre requests.
    /// </summary>
    /// <param name="source">Source sequence to cache results from</param>
    public ReplayAsyncEnumerable(IAsyncEnumerable<T> source)
    {
        _source = source;
    }

    /// <inheritdoc cref="IAsyncEnumerable{T}.GetAsyncEnumerator"/>
    public IAsyncEnumerator<T> GetAsyncEnumerator(CancellationToken cancellationToken = default) =>
        new Enumerator(this, cancellationToken);

    /// <summary>
    /// Takes care of canceling and stopping the source enumerator and completing the sequence
    /// </summary>
    /// <returns>ValueTask that completes once done with cleanup</returns>
    public async ValueTask DisposeAsync()
    {
        // Cancel first so a source MoveNextAsync in progress ends, letting the gate below be
        // acquired instead of waiting on a slow source.
        _lifetime.Cancel();
        await _moveNextGate.WaitAsync().ConfigureAwait(false);

        try
        {
            lock (_syncRoot)
            {
                // Once completed, readers past the buffer get end-of-sequence instead of
                // restarting the source.
                _completed = true;
            }

            try
            {
                // Errors from disposing the source are swallowed so the gate is still released and
                // disposal finishes.
                await DisposeSourceEnumerator().ConfigureAwait(false);
            }
            catch
            {
                // ignored
            }
        }
        finally
        {
            _moveNextGate.Release();
        }
    }

    private async ValueTask<ItemResult> Read(int index, CancellationToken cancellationToken)
    {
        lock (_syncRoot)
        {
            // Fast path: buffered items are served under the lock alone, without touching the
            // gate.
            if (index < _items.Count)
            {
                return new ItemResult(true, _items[index]);
            }

            // A captured source error is rethrown with its original stack to every reader that
            // reaches past the buffer.
            _error?.Throw();

            if (_completed)
            {
                return default;
            }
        }

        // Only one reader pulls from the source at a time; the rest wait here and then find the
        // item buffered.
        await _moveNextGate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            lock (_syncRoot)
            {
                // Checked again after the gate, because another reader may have added this item,
                // failed or completed while this one waited.
                if (index < _items.Count)
                {
                    return new ItemResult(true, _items[index]);
                }

                _error?.Throw();

                if (_completed)
                {
                    return default;
                }

                // The source enumerator is created lazily by the first reader that needs it and
                // bound to the lifetime token, not the caller's token.
                _sourceEnumerator ??= _source.GetAsyncEnumerator(_lifetime.Token);
            }

            try
            {
                // Each pull appends exactly one item, so _items.Count always equals the number of
                // items the source has yielded so far.
                if (await _sourceEnumerator.MoveNextAsync().ConfigureAwait(false))
                {
                    var item = _sourceEnumerator.Current;
                    lock (_syncRoot)
                    {
                        _items.Add(item);
                    }

                    return new ItemResult(true, item);
                }
                else
                {
                    lock (_syncRoot)
                    {
                        // Marked completed before disposal so later readers stop at the end
                        // without entering the gate.
                        _completed = true;
                    }

                    await DisposeSourceEnumerator().ConfigureAwait(false);
                    return default;
                }
            }
            catch (Exception ex)
            {
                lock (_syncRoot)
                {
                    // The error is stored so later reads fail the same way rather than calling a
                    // broken source again.
                    _error = ExceptionDispatchInfo.Capture(ex);
                }

                await DisposeSourceEnumerator().ConfigureAwait(false);
                throw;
            }
        }
        finally
        {
            _moveNextGate.Release();
        }
    }

    private async ValueTask DisposeSourceEnumerator()
    {
        IAsyncEnumerator<T>? enumerator;

        lock (_syncRoot)
        {
            // The field is swapped out under the lock so the enumerator is disposed at most once
            // even if called from several paths.
            enumerator = _sourceEnumerator;
            _sourceEnumerator = null;
        }

        if (enumerator is not null)
        {
            await enumerator.DisposeAsync().ConfigureAwait(false);
        }
    }

    private readonly record struct ItemResult(bool HasItem, T Item);

    /// <summary>
    /// Each consumer keeps its own position; all share the owner's buffer and source.
    /// </summary>
    private sealed class Enumerator(ReplayAsyncEnumerable<T> owner, CancellationToken cancellationToken) : IAsyncEnumerator<T>
    {
        private readonly CancellationToken _cancellationToken = cancellationToken;
        private readonly ReplayAsyncEnumerable<T> _owner = owner;
        private T? _current;
        private bool _hasCurrent;
        private int _index;

        public T Current => _hasCurrent
            ? _current!
            : throw new InvalidOperationException("Current is undefined before a successful MoveNextAsync.");

        /// <summary>
        /// Nothing to release per consumer; the source is owned and disposed by the outer sequence.
        /// </summary>
        public ValueTask DisposeAsync() => default;

        public async ValueTask<bool> MoveNextAsync()
        {
            var result = await _owner.Read(_index, _cancellationToken).ConfigureAwait(false);
            if (!result.HasItem)
            {
                return false;
            }

            _current = result.Item;
            _hasCurrent = true;
            // Advanced only after a successful read, so a failed or cancelled MoveNextAsync
            // retries the same index.
            _index++;
            return true;
        }
    }
}
