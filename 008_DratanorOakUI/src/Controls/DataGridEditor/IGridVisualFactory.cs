/*
 * Create, Init and Destroy methods for cell, column and row containers; Init ties a container to
 * its index, and cells take the column before the row.
 */
namespace Dratanor.Oak.UI.Controls.DataGridEditor
{
    public interface IGridVisualFactory
    {
        CellContainer CreateCell();
        ColumnContainer CreateColumn();
        RowContainer CreateRow();

        void DestroyCell(CellContainer cell);
        void DestroyColumn(ColumnContainer column);
        void DestroyRow(RowContainer row);

        void InitCell(CellContainer cell, int column, int row);
        void InitColumn(ColumnContainer column, int columnIndex);
        void InitRow(RowContainer row, int rowIndex);
    }
}
