/*
 * Stores a fixed-size grid of Excel primitives indexed column first, then row; cells start null
 * and out-of-range indices throw IndexOutOfRangeException.
 */
namespace Dratanor.Data.Excel;

public sealed class ExcelPrimitiveCollection
{
    private readonly IExcelPrimitive[,] _data;

    public ExcelPrimitiveCollection(int columnCount, int rowCount)
    {
        ColumnCount = columnCount;
        RowCount = rowCount;
        _data = new IExcelPrimitive[columnCount, rowCount];
    }

    public int ColumnCount { get; }

    public int RowCount { get; }

    public IExcelPrimitive this[int c, int r]
    {
        get => _data[c, r];
        set => _data[c, r] = value;
    }
}
