using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The sheets of a workbook, counted from 0.
    /// </summary>
    public interface IWorksheetCollection : IEnumerable<IWorksheet>
    {
        int Count { get; }
        IWorksheet this[int i] { get; }
        IWorksheet Add();
    }
}
