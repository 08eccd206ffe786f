namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A block of cells by its first and last column and row, counted from 0 and inclusive.
    /// </summary>
    public sealed record RangeDefinition(int StartColumn, int StartRow, int EndColumn, int EndRow)
    {
        public int ColumnCount => EndColumn - StartColumn + 1;

        public int RowCount => EndRow - StartRow + 1;
    }
}
