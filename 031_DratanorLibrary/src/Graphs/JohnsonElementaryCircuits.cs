/*
 * Enumerates every elementary circuit of a directed graph whose edges run from each vertex to its
 * dependencies. The public entry point copies the graph into an array of index-numbered MetaVertex
 * nodes, starts one search from each index in ascending order, and turns the recorded stacks back
 * into Path<T> values. Each search walks only vertices whose index is at least the start's. It
 * uses a blocked flag and a block list per node, and these are reset before every start. The
 * searches change those flags and each node's neighbor cursor, so a node array is built fresh for
 * each public call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Library.Graphs
{
    public static class JohnsonElementaryCircuits
    {
        /// <summary>
        /// From the given graph, returns all distinct circuits in the graph, using Johnson's Elementary Circuits algorithm.
        /// </summary>
        /// <remarks>
        /// Johnson's Elementary Circuits algorithm is an efficient finder of circuits, with the time bound O((n + e)(s + 1)). For more information, see https://www.cs.tufts.edu/comp/150GA/homeworks/hw1/Johnson%2075.PDF.
        /// </remarks>
        /// <typeparam name="T">The item type of the vertices in the directed graph to find circuits in.</typeparam>
        /// <param name="graph">The directed graph to find all distinct circuits for.</param>
        /// <returns>The distinct circuits, or cycles, found in the graph.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the provided value for graph is <c>null</c>.</exception>
        /// <exception cref="InvalidOperationException">Thrown if any of the dependencies or vertices in the graph is invalid to use; e.g. reference vertices that were not actually part of the graph itself.</exception>
        public static List<Path<T>> FindDistincCircuits<T>(DirectedGraph<T> graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException(nameof(graph));
            }

            // Throws InvalidOperationException here, before any search runs, if a dependency is
            // not a graph vertex, points to its own vertex or is repeated.
            var vertices = CreateVerticeStructure(graph);
            var nativeCircuits = FindDistincCircuits(vertices);
            var circuits = ConvertToPaths<T>(nativeCircuits);
            return circuits;
        }

        /// <summary>
        /// Depth-first search from current that records every circuit closing back at initial, and
        /// returns whether at least one circuit passes through current. ImmutableStack.Push returns
        /// a new stack, so each recursive branch extends its own copy of the path and nothing has
        /// to be popped on return.
        /// </summary>
        private static bool Circuit(MetaVertex current, MetaVertex initial, ImmutableStack<MetaVertex> stack, List<ImmutableStack<MetaVertex>> circuits)
        {
            var hasCircuit = false;
            stack = stack.Push(current);
            // Blocking keeps the current path elementary: a blocked vertex is not entered again
            // until an unblock frees it.
            current.IsBlocked = true;

            foreach (var successive in current.AdjacentVertices)
            {
                // AdjacentVertices yields only neighbors whose index is at or above initial's, so
                // a circuit is found only from its lowest-index vertex and is reported once rather
                // than once per vertex it contains.
                if (successive == initial)
                {
                    // The start is pushed a second time so the stored stack holds the closed walk;
                    // starting at 0 and going via 1 and 3 gives a stack reading 0, 3, 1, 0 from
                    // the top.
                    var circuit = stack.Push(initial);
                    circuits.Add(circuit);
                    hasCircuit = true;
                }
                else if (!successive.IsBlocked)
                {
                    if (Circuit(successive, initial, stack, circuits))
                    {
                        hasCircuit = true;
                    }
                }
            }

            // A found circuit means current lies on a path back to initial, so current and
            // everything waiting on it are released. Otherwise current stays blocked and registers
            // with each neighbor, so it is unblocked only when one of them is.
            if (hasCircuit)
            {
                Unblock(current);
            }
            else
            {
                foreach (var successive in current.AdjacentVertices)
                {
                    if (!successive.BlockList.Contains(current))
                    {
                        successive.BlockList.Add(current);
                    }
                }
            }

            return hasCircuit;
        }

        /// <summary>
        /// A stack enumerates from its top, the closing copy of the start, so reversing it gives
        /// walking order: 0, 3, 1, 0 becomes 0, 1, 3, 0, with the start vertex at both ends.
        /// </summary>
        private static List<Path<T>> ConvertToPaths<T>(List<ImmutableStack<MetaVertex>> nativeCircuits)
        {
            var circuits = new List<Path<T>>();
            foreach (var nativeCircuit in nativeCircuits)
            {
                var circuit = new List<Vertex<T>>();
                foreach (var nativeVertex in nativeCircuit)
                {
                    // The cast holds because every MetaVertex was built from a vertex of the same
                    // DirectedGraph<T>.
                    var vertex = (Vertex<T>)nativeVertex.Vertex;
                    circuit.Add(vertex);
                }

                circuit.Reverse();
                circuits.Add(Path<T>.From(circuit));
            }

            return circuits;
        }

        /// <summary>
        /// Numbers the vertices in the order graph.Vertices yields them, and gives each node its
        /// dependencies as neighbors, stored highest index first.
        /// </summary>
        private static MetaVertex[] CreateVerticeStructure<T>(DirectedGraph<T> graph)
        {
            var vertices = new Dictionary<Vertex<T>, int>();
            var structure = new List<MetaVertex>();

            var i = 0;
            foreach (var userVertex in graph.Vertices)
            {
                structure.Add(new MetaVertex(i, userVertex));
                // Dictionary.Add throws ArgumentException if graph.Vertices yields two vertices
                // that compare equal.
                vertices.Add(userVertex, i);
                i++;
            }

            foreach (var userVertex in structure)
            {
                var index = userVertex.Index;
                var vertex = (Vertex<T>)userVertex.Vertex;
                // The SortedSet both detects repeated dependencies and orders the indices for the
                // adjacency array.
                var dependencies = new SortedSet<int>();
                foreach (var dependency in graph.GetDependencies(vertex))
                {
                    // i is reused as the out target for the dependency's index, since the
                    // numbering loop no longer needs it.
                    if (!vertices.TryGetValue(dependency, out i))
                    {
                        throw new InvalidOperationException($"The vertex '{dependency}' was not part of the original list of vertices in this graph, and thus cannot be a dependency.");
                    }

                    if (i == index)
                    {
                        throw new InvalidOperationException($"The vertex '{vertex}' has a dependency to itself. This is not supported. Make sure the graph only contains dependencies between different vertices.");
                    }

                    if (dependencies.Contains(i))
                    {
                        throw new InvalidOperationException($"The vertex '{vertex}' has multiple dependencies to the vertex '{dependency}'. This is not supported. Make sure the graph only contains vertices with a single directed dependency between two specific vertices.");
                    }

                    dependencies.Add(i);
                }

                var adjacent = new MetaVertex[dependencies.Count];
                var j = 0;
                // Descending order puts the lowest index last; dependencies 1, 3, 5 give the array
                // 5, 3, 1. This lets MetaVertex.UpdateAdjacencyLists hide low neighbors by moving
                // a cursor down from the end.
                foreach (var metaVertexIndex in dependencies.Reverse())
                {
                    adjacent[j] = structure[metaVertexIndex];
                    j++;
                }

                userVertex.SetAdjacencyList(adjacent);
            }

            var result = structure.ToArray();
            return result;
        }

        private static List<ImmutableStack<MetaVertex>> FindDistincCircuits(MetaVertex[] vertices)
        {
            var stack = ImmutableStack<MetaVertex>.Empty;
            var circuits = new List<ImmutableStack<MetaVertex>>();

            // The highest-index vertex is never a start, because its only allowed neighbor would
            // be itself and self-dependencies were rejected. An empty or single-vertex graph runs
            // no search and yields no circuits.
            var notProcessableVertex = vertices.Length - 1;

            for (var i = 0; i < notProcessableVertex; i++)
            {
                var initial = vertices[i];
                // Only vertices at or above the start can be visited in this round, so only their
                // state needs resetting.
                for (var j = i; j < vertices.Length; j++)
                {
                    vertices[j].IsBlocked = false;
                    vertices[j].BlockList.Clear();
                }

                // Neighbor cursors only ever move down, which matches the ascending start order,
                // so the trimming builds on the previous rounds.
                UpdateAdjacencyLists(initial, vertices);
                Circuit(initial, initial, stack, circuits);
            }

            return circuits;
        }

        /// <summary>
        /// Recursively frees current and every blocked vertex registered in its block list, then
        /// empties the list. current is unflagged before recursing, so a chain that leads back to
        /// it stops there.
        /// </summary>
        private static void Unblock(MetaVertex current)
        {
            current.IsBlocked = false;
            foreach (var temp in current.BlockList)
            {
                if (temp.IsBlocked)
                {
                    Unblock(temp);
                }
            }

            current.BlockList.Clear();
        }

        /// <summary>
        /// Hides, for each vertex from the start onward, the neighbors whose index is below the
        /// start. Lower vertices are unreachable in this round and are left as they are.
        /// </summary>
        private static void UpdateAdjacencyLists(MetaVertex leastVertex, MetaVertex[] vertices)
        {
            for (var i = leastVertex.Index; i < vertices.Length; i++)
            {
                vertices[i].UpdateAdjacencyLists(leastVertex);
            }
        }

        /// <summary>
        /// Search node for one graph vertex, holding its index, blocked state, block list and a
        /// neighbor array whose visible part shrinks as the start index grows.
        /// </summary>
        private sealed class MetaVertex
        {
            private MetaVertex[] _adjacencyList = Array.Empty<MetaVertex>();
            private HashSet<MetaVertex> _blockList = new HashSet<MetaVertex>();
            /// <summary>
            /// Position in _adjacencyList of the last neighbor still visible; -1 means none is
            /// visible, which is also the state before SetAdjacencyList.
            /// </summary>
            private int _leastVertexIndex = -1;

            public MetaVertex(int index, object vertex)
            {
                Index = index;
                Vertex = vertex;
            }

            public IEnumerable<MetaVertex> AdjacentVertices
            {
                get
                {
                    // Walking from the cursor down to 0 yields the visible neighbors in ascending
                    // index order; the array 5, 3, 1 with cursor 1 yields 3 then 5.
                    for (var i = _leastVertexIndex; i >= 0; i--)
                    {
                        yield return _adjacencyList[i];
                    }
                }
            }

            public HashSet<MetaVertex> BlockList => _blockList ??= new HashSet<MetaVertex>();
            public int Index { get; }
            public bool IsBlocked { get; set; }
            public object Vertex { get; }

            /// <summary>
            /// Equality and hash code use Index alone, so a HashSet block list treats nodes with
            /// the same index as one entry.
            /// </summary>
            private bool Equals(MetaVertex other)
            {
                return Index == other.Index;
            }

            public override bool Equals(object? obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                return obj is MetaVertex vertex && Equals(vertex);
            }

            public override int GetHashCode()
            {
                return Index;
            }

            public void SetAdjacencyList(MetaVertex[] adjacencyList)
            {
                if (adjacencyList == null)
                {
                    throw new ArgumentNullException(nameof(adjacencyList));
                }

                _adjacencyList = adjacencyList;
                _leastVertexIndex = adjacencyList.Length - 1;
            }

            public void UpdateAdjacencyLists(MetaVertex leastVertex)
            {
                // The lowest indices sit at the end, so stepping the cursor back while the
                // neighbor there is below the start hides exactly those neighbors. For the array
                // 5, 3, 1 and start 2, the cursor moves from 2 to 1.
                while (_leastVertexIndex >= 0 && _adjacencyList[_leastVertexIndex].Index < leastVertex.Index)
                {
                    _leastVertexIndex--;
                }
            }
        }
    }
}
