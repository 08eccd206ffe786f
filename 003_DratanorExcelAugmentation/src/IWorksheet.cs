using System;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A sheet of a workbook, with its cells counted from 0.
    /// </summary>
    public interface IWorksheet
    {
        IObservable<RangeDefinition> Change { get; }
        string Name { get; }
        INameCollection Names { get; }
        IWorkbook Workbook { get; }
        void Activate();
        IName AddNamedRange(NamedRangeDefinition namedRangeDefinition, RangeDefinition refersTo);
        ICell GetCell(int columnIndex, int rowIndex);
        IRange GetRange(RangeDefinition rangeDefinition);
    }
}
