/*
 * Wraps one value; ToString shows "{null}" when the value or its string is null.
 */
namespace Dratanor.Library.Graphs;

public sealed class Vertex<T>
{
    public Vertex(T value)
    {
        Value = value;
    }

    public T Value { get; }

    public override string ToString()
    {
        return Value?.ToString() ?? "{null}";
    }
}
