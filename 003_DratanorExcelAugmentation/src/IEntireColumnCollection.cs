using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The whole sheet columns a range spans, counted from 0.
    /// </summary>
    public interface IEntireColumnCollection : IEnumerable<IEntireColumn>
    {
        int Count { get; }
        IEntireColumn this[int index] { get; }
    }
}
