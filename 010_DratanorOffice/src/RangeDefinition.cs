namespace Dratanor.Office
{
    /// <summary>
    /// A block of cells as the host counts them: the first column and row from 1, and the number
    /// of columns and rows.
    /// </summary>
    public sealed class RangeDefinition
    {
        public RangeDefinition(int columnIndex, int rowIndex, int columnCount, int rowCount)
        {
            ColumnIndex = columnIndex;
            RowIndex = rowIndex;
            ColumnCount = columnCount;
            RowCount = rowCount;
        }

        public int ColumnIndex { get; }

        public int RowIndex { get; }

        public int ColumnCount { get; }

        public int RowCount { get; }
    }
}
