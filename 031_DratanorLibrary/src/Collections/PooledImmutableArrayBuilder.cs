using System.Buffers;
using System.Collections.Immutable;

namespace Dratanor.Library.Collections;

/// <summary>
/// Builds an immutable array in a buffer rented from the shared array pool, which grows by renting a larger one;
/// disposing the builder returns the buffer.
/// </summary>
public sealed class PooledImmutableArrayBuilder<T> : IDisposable
{
    private T[] _buffer;
    private int _count;

    public PooledImmutableArrayBuilder(int capacity)
    {
        _buffer = ArrayPool<T>.Shared.Rent(Math.Max(1, capacity));
    }

    public int Count => _count;

    public void Add(T item)
    {
        if (_count == _buffer.Length)
        {
            var larger = ArrayPool<T>.Shared.Rent(_buffer.Length * 2);
            Array.Copy(_buffer, larger, _count);
            ArrayPool<T>.Shared.Return(_buffer, clearArray: true);
            _buffer = larger;
        }

        _buffer[_count++] = item;
    }

    public ImmutableArray<T> ToImmutable() => ImmutableArray.Create(_buffer, 0, _count);

    public void Dispose()
    {
        if (_buffer.Length == 0)
            return;

        ArrayPool<T>.Shared.Return(_buffer, clearArray: true);
        _buffer = [];
        _count = 0;
    }
}
