using System.Collections.Generic;

namespace Dratanor.Office
{
    /// <summary>
    /// A host collection: its count, its items by one-based index, and its items in order.
    /// </summary>
    public interface IOfficeCollection<out T> : IEnumerable<T>
    {
        int Count { get; }

        T this[int index] { get; }
    }
}
