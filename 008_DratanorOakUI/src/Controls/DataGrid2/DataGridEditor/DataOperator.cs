/*
 * Edits grid cell contents through an IDataGridEditorDataSource. It fills down or right across a
 * single selected region, and pastes a two-dimensional block of text content, growing the grid
 * first when the block runs past the last row or column. Each public method reads from the source,
 * builds an immutable dictionary keyed by (column, row) and writes it back with one SetCellContent
 * call. The source is the only state, and row and column counts are read fresh on each call.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.UI.Controls.DataGridEditor;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.UI.Controls.DataGrid2.DataGridEditor
{
    public class DataOperator
    {
        private readonly IDataGridEditorDataSource _source;

        public DataOperator(IDataGridEditorDataSource source)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
        }

        /// <summary>
        /// Grows the source until the cell lies inside it. Rows are appended by inserting
        /// repeatedly at the current end index: with 3 rows and RowIndex 5, it inserts at indices
        /// [3, 3, 3], giving 6 rows. Columns are grown the same way.
        /// </summary>
        private void EnsureCellExists(Cell cell)
        {
            var _totalRows = _source.RowCount;
            var _totalColumns = _source.ColumnCount;

            //Ignore -1 offsets
            if (cell.RowIndex < 0 || cell.ColumnIndex < 0)
                return;

            if (cell.RowIndex >= _totalRows)
            {
                _source.InsertRows(
                    Enumerable.Range(0, 1 + cell.RowIndex - _totalRows).Select(_ => _totalRows).ToImmutableArray()
                );
            }

            if (cell.ColumnIndex >= _totalColumns)
            {
                _source.InsertColumns(
                    Enumerable.Range(0, 1 + cell.ColumnIndex - _totalColumns).Select(_ => _totalColumns).ToImmutableArray()
                );
            }
        }

        public void FillCellsFromAbove(RegionSelectionTable selection)
        {
            // The selection must resolve to a single region through ExclusiveOrDefault; an empty
            // region leaves the cells untouched.
            var region = selection.Regions.ExclusiveOrDefault();
            if (region.IsEmpty)
            {
                return;
            }

            if (region.Height == 1)
            {
                //First row only fill from same column one row above

                if (region.Top > 0)
                {
                    // Each cell takes the content of the cell directly above it. For a row-4
                    // region spanning columns 2 and 3, (2,4) gets the content of (2,3) and (3,4)
                    // gets the content of (3,3). When Top is 0 there is no row above, so nothing
                    // is written.
                    var cellData = region
                        .ToImmutableDictionary(
                            x => (x.ColumnIndex, x.RowIndex),
                            x => _source.GetCellContent(x.ColumnIndex, x.RowIndex - 1).Content
                        );

                    _source.SetCellContent(cellData);
                }
            }
            else
            if (region.Height > 1)
            {
                // The top row is the source and is left out of the written keys. For rows 2 to 4
                // in column 1, cells (1,3) and (1,4) both receive the content of (1,2).
                var cellData = region
                    .Where(x => x.RowIndex != region.Top)
                    .ToImmutableDictionary(
                        x => (x.ColumnIndex, x.RowIndex),
                        x => _source.GetCellContent(x.ColumnIndex, region.Top).Content
                    );

                _source.SetCellContent(cellData);
            }
        }

        public void FillCellsFromLeft(RegionSelectionTable selection)
        {
            var region = selection.Regions.ExclusiveOrDefault();
            if (region.IsEmpty)
            {
                return;
            }
            // Mirrors FillCellsFromAbove with columns in place of rows: a one-column region copies
            // from the column to its left when Left > 0, and a wider region copies its left column
            // across.
            if (region.Width == 1)
            {
                if( region.Left > 0 )
                {
                    var cellData = region
                        .ToImmutableDictionary(
                            x => (x.ColumnIndex, x.RowIndex),
                            x => _source.GetCellContent(x.ColumnIndex - 1, x.RowIndex).Content
                        );

                    _source.SetCellContent(cellData);
                }
            }
            else
            if (region.Width > 1)
            {
                // For columns 5 to 7 in row 0, cells (6,0) and (7,0) both take the content of
                // (5,0).
                var cellData = region
                    .Where(x => x.ColumnIndex != region.Left)
                    .ToImmutableDictionary(
                        x => (x.ColumnIndex, x.RowIndex),
                        x => _source.GetCellContent(region.Left, x.RowIndex).Content
                    );

                _source.SetCellContent(cellData);
            }
        }

        /// <summary>
        /// The data array is indexed [column, row], so dimension 0 is the width and dimension 1 is
        /// the height.
        /// </summary>
        public void InsertData(int columnIndex, int rowIndex, ITextContent[,] data)
        {
            var dataColumns = data.GetLength(0);
            var dataRows = data.GetLength(1);

            // Ensures the bottom-right target cell exists before writing. A 2-wide, 3-high block
            // at column 4, row 1 requires cell (5,3). With zero columns or rows at index 0, the
            // computed index is -1, so no growth happens and an empty dictionary is written.
            EnsureCellExists(new Cell(columnIndex + dataColumns - 1, rowIndex + dataRows - 1));


            var cellData = ImmutableDictionary.CreateBuilder<(int, int), ITextContent>();
            for (int curDataColumn = 0; curDataColumn < dataColumns; curDataColumn++)
            {
                for (int curDataRow = 0; curDataRow < dataRows; curDataRow++)
                {
                    var cellColumn = curDataColumn + columnIndex;
                    var cellRow = curDataRow + rowIndex;
                    // Data cell (c, r) lands at (columnIndex + c, rowIndex + r).
                    cellData[(cellColumn, cellRow)] = data[curDataColumn, curDataRow];
                }
            }

            _source.SetCellContent(cellData.ToImmutable());
        }
    }
}
