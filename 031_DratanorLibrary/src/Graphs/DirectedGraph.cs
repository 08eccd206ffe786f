/*
 * Holds a set of vertices plus, for each, the ordered list of vertices it depends on. AddVertex
 * must register both ends before AddDependency links them, and GetDependencies reads the list
 * back. Vertex<T> does not override equality, so vertices match by reference, not by Value.
 */
namespace Dratanor.Library.Graphs;

public sealed class DirectedGraph<T> : Graph
{
    /// <summary>
    /// Keyed by the depending vertex. An entry appears only with its first dependency, so a missing
    /// key means no edges.
    /// </summary>
    private readonly Dictionary<Vertex<T>, List<Vertex<T>>> _dependencies = new();
    private readonly HashSet<Vertex<T>> _vertices = new();

    public IEnumerable<Vertex<T>> Vertices => _vertices;

    public void AddDependency(Vertex<T> from, Vertex<T> to)
    {
        if (from == null)
        {
            throw new ArgumentNullException(nameof(from));
        }

        if (to == null)
        {
            throw new ArgumentNullException(nameof(to));
        }

        if (!_vertices.Contains(from))
        {
            throw new InvalidOperationException(
                "The vertex 'from' is not a part of the graph. Make sure you have added the vertex using 'AddVertex' before adding a dependency.");
        }

        if (!_vertices.Contains(to))
        {
            throw new InvalidOperationException(
                "The vertex 'to' is not a part of the graph. Make sure you have added the vertex using 'AddVertex' before adding a dependency.");
        }

        // Nothing checks for duplicate edges, self-loops or cycles, so adding a to b twice lists b
        // twice.
        if (!_dependencies.TryGetValue(from, out var dependencies))
        {
            dependencies = new List<Vertex<T>>();
            _dependencies.Add(from, dependencies);
        }

        dependencies.Add(to);
    }

    public void AddVertex(Vertex<T> vertex)
    {
        if (vertex == null)
        {
            throw new ArgumentNullException(nameof(vertex));
        }

        if (_vertices.Contains(vertex))
        {
            throw new InvalidOperationException(
                $"The vertex '{vertex}' is already a part of the graph. Cannot add a vertex twice.");
        }

        _vertices.Add(vertex);
    }

    public List<Vertex<T>> GetDependencies(Vertex<T> vertex)
    {
        if (!_vertices.Contains(vertex))
        {
            throw new InvalidOperationException(
                $"The vertex '{vertex}' is not a part of the graph. Make sure you have added the vertex using '{nameof(AddVertex)}' before trying to resolve its dependencies.");
        }

        // Hands out the stored list itself when edges exist, so edits to it change the graph;
        // otherwise a new empty list is returned.
        return _dependencies.TryGetValue(vertex, out var value) ? value : new List<Vertex<T>>();
    }
}
