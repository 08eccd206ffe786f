using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.SpreadsheetML;

namespace Dratanor.Data.Helpers;

/// <summary>
/// Pairs the column widths and row heights of a pasted table with the keys of the data read from it.
/// </summary>
public static class DimensionSizeHelper
{
    /// <summary>
    /// The n-th definition gets the size of the n-th column or row of the table.
    /// </summary>
    public static StructureProperties ReadStructurePropertiesFromClipboard(
        ImmutableArray<DataDimensionDefinition> columnDefinitions,
        int columnCount,
        ImmutableArray<DataDimensionDefinition> rowDefinitions,
        int rowCount,
        ITable table)
    {
        var columnWidths = ExcelHelper.GetColumnWidthsFromClipboard(columnCount, table);
        var rowHeights = ExcelHelper.GetRowHeightsFromClipboard(rowCount, table);

        return new StructureProperties(
            columnDefinitions.Zip(columnWidths).ToImmutableDictionary(x => x.First.Key, x => x.Second),
            rowDefinitions.Zip(rowHeights).ToImmutableDictionary(x => x.First.Key, x => x.Second));
    }
}
