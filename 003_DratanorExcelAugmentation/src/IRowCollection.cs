using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The rows of a range, counted from 0.
    /// </summary>
    public interface IRowCollection : IEnumerable<IRow>
    {
        int Count { get; }
        IRow this[int index] { get; }
    }
}
