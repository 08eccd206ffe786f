/*
 * Immutable ordered sequence of vertices. Add returns a new path and leaves the original
 * unchanged. From folds its arguments onto the shared Empty instance, so calling it with none
 * returns Empty itself.
 */
using System.Collections.Immutable;

namespace Dratanor.Library.Graphs;

public sealed class Path<T>
{
    private readonly ImmutableList<Vertex<T>> _vertices;

    private Path(ImmutableList<Vertex<T>> vertices)
    {
        _vertices = vertices;
    }

    public IEnumerable<Vertex<T>> Vertices => _vertices;

    public static readonly Path<T> Empty = new(ImmutableList.Create<Vertex<T>>());

    public Path<T> Add(Vertex<T> vertex)
    {
        return new Path<T>(_vertices.Add(vertex));
    }

    public static Path<T> From(params IEnumerable<Vertex<T>> vertices)
    {
        return vertices.Aggregate(Empty, (current, vertex) => current.Add(vertex));
    }
}
