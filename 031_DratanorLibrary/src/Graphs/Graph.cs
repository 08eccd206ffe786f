/*
 * Empty abstract base whose protected constructor is reachable only from derived types.
 */
namespace Dratanor.Library.Graphs;

public abstract class Graph
{
    protected Graph()
    {
    }
}
