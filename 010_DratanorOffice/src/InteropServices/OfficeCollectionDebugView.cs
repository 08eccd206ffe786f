using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Dratanor.Office.InteropServices
{
    /// <summary>
    /// Shows a host collection's items in the debugger.
    /// </summary>
    internal sealed class OfficeCollectionDebugView<T>
    {
        private readonly IEnumerable<T> _collection;

        public OfficeCollectionDebugView(IEnumerable<T> collection) => _collection = collection;

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public T[] Items => _collection.ToArray();
    }
}
