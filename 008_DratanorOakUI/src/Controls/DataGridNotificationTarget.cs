using System;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// The parts of the data grid that a property change is passed on to.
    /// </summary>
    [Flags]
    public enum DataGridNotificationTarget
    {
        None = 0,
        Cells = 1 << 0,
        CellsPresenter = 1 << 1,
        Columns = 1 << 2,
        ColumnCollection = 1 << 3,
        ColumnHeaders = 1 << 4,
        ColumnHeadersPresenter = 1 << 5,
        DataGrid = 1 << 6,
        DetailsPresenter = 1 << 7,
        RefreshCellContent = 1 << 8,
        RowHeaders = 1 << 9,
        RowHeadersPresenter = 1 << 10,
        Rows = 1 << 11,
        RowCollection = 1 << 12,
    }
}
