using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The whole sheet rows a range spans, counted from 0.
    /// </summary>
    public interface IEntireRowCollection : IEnumerable<IEntireRow>
    {
        int Count { get; }
        IEntireRow this[int index] { get; }
    }
}
