/*
 * Read-only collection with a count and an indexer that can also be enumerated.
 */
using System.Collections.Generic;

namespace Dratanor.PowerPoint
{
    public interface IPowerPointCollection<T> : IEnumerable<T>
    {
        int Count { get; }
        T this[int index] { get; }
    }
}
