using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The columns of a range, counted from 0.
    /// </summary>
    public interface IColumnCollection : IEnumerable<IColumn>
    {
        int Count { get; }
        IColumn this[int index] { get; }
    }
}
