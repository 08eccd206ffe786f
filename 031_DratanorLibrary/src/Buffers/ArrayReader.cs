namespace Dratanor.Library.Buffers;

/// <summary>
/// Reads an array front to back. Peek offsets count from the read position: Peek(0) is the item
/// that Read returns next and Peek(-1) the one it returned last.
/// </summary>
public sealed class ArrayReader<T>
{
    private readonly T[] _items;
    private int _position;

    public ArrayReader(T[] items)
    {
        _items = items ?? throw new ArgumentNullException(nameof(items));
    }

    /// <summary>The index of the item read last; -1 before the first read.</summary>
    public int LastReadIndex => _position - 1;

    public bool CanRead() => _position < _items.Length;

    public T Read() => _items[_position++];

    public bool CanPeek(int offset = 0)
    {
        var index = _position + offset;
        return index >= 0 && index < _items.Length;
    }

    public T Peek(int offset = 0) => _items[_position + offset];

    public void Skip(int count) => _position += count;
}
