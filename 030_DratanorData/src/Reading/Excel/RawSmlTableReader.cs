using Dratanor.SpreadsheetML;
using Grunt.Sources.XmlSpreadsheet;

namespace Dratanor.Data.Reading.Excel;

/// <summary>
/// Lays the rows and cells of a SpreadsheetML table out on a grid [row, column] of the table's
/// expanded size, each cell with its resolved style: the cell's own, else its row's, else its
/// column's, else the table's, else "Default". Positions no cell covers are empty cells with that
/// style; the cells a merged cell spans are empty cells with the merged cell's style.
/// </summary>
public sealed class RawSmlTableReader
{
    public SmlCell[,] Read(ITable table, SmlStyles styles)
    {
        var rowCount = table.ExpandedRowCount ?? 0;
        var columnCount = table.ExpandedColumnCount ?? 0;
        var grid = new SmlCell[rowCount, columnCount];

        var columnStyles = new string?[columnCount];
        foreach (var column in table.Columns)
        {
            for (var index = column.Index; index <= column.Index + column.Span && index <= (ulong)columnCount; index++)
            {
                columnStyles[index - 1] = column.StyleId.HasValue ? column.StyleId.Value : null;
            }
        }

        Style StyleOf(params string?[] ids) =>
            ids.Append(table.StyleID).Append("Default").Select(styles.TryGetStyle).FirstOrDefault(s => s is not null)
            ?? SmlCell.Empty.Style;

        var rowStyles = new string?[rowCount];
        foreach (var row in table.Rows)
        {
            var rowIndex = (int)row.Index - 1;
            if (rowIndex < 0 || rowIndex >= rowCount)
            {
                continue;
            }

            var rowStyle = row.StyleId.HasValue ? row.StyleId.Value : null;
            for (var spanned = rowIndex; spanned <= rowIndex + (int)row.Span && spanned < rowCount; spanned++)
            {
                rowStyles[spanned] = rowStyle;
            }

            foreach (var cell in row.Cells)
            {
                var columnIndex = (int)cell.Index - 1;
                if (columnIndex < 0 || columnIndex >= columnCount)
                {
                    continue;
                }

                var style = StyleOf(cell.StyleID.HasValue ? cell.StyleID.Value : null, rowStyle, columnStyles[columnIndex]);
                for (var r = rowIndex; r <= rowIndex + (int)cell.MergeDown && r < rowCount; r++)
                {
                    for (var c = columnIndex; c <= columnIndex + (int)cell.MergeAcross && c < columnCount; c++)
                    {
                        grid[r, c] = SmlCell.EmptyWithStyle(style);
                    }
                }

                grid[rowIndex, columnIndex] = new SmlCell(
                    cell.Data?.Inlines,
                    style,
                    cell.Data?.Type ?? DataType.String,
                    style.NumberFormat?.CustomFormat,
                    style.Font,
                    style.Interior,
                    cell.MergeAcross,
                    cell.MergeDown,
                    cell.Formula);
            }
        }

        for (var r = 0; r < rowCount; r++)
        {
            for (var c = 0; c < columnCount; c++)
            {
                grid[r, c] ??= SmlCell.EmptyWithStyle(StyleOf(rowStyles[r], columnStyles[c]));
            }
        }

        return grid;
    }
}
