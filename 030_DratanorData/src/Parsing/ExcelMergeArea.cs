/*
 * Holds a merged cell block and its value, and Contains tests whether a cell lies within its
 * inclusive bounds.
 */
namespace Dratanor.Data.Parsing;

public sealed record ExcelMergeArea(int Column, int Row, int ColumnCount, int RowCount, object? Value)
{
    public bool Contains(int columnIndex, int rowIndex)
    {
        return columnIndex >= Column && rowIndex >= Row && columnIndex <= Column + ColumnCount - 1 && rowIndex <= Row + RowCount - 1;
    }
}
