using System.Collections.Generic;

namespace Dratanor.Office
{
    /// <summary>
    /// The tab stops of a paragraph, by one-based index.
    /// </summary>
    public interface ITabStopCollection : IEnumerable<ITabStop>
    {
        int Count { get; }

        ITabStop this[int index] { get; }
    }
}
