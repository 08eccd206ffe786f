/*
 * Builds what is needed to link data to an Excel source: an import definition that points at a
 * workbook range, and a map from current to new column and row keys. The two static helpers share
 * no state.
 */
using System.Linq;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Excel.Augmentation;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Cloning;
using Range = Dratanor.Data.Primitives.Excel.Range;

// ReSharper disable All

namespace Dratanor.Oak.Core.DataConnections;

public static class DataConnectionModule
{
    /// <summary>
    /// The definition reads the named range when there is one, so the link follows the name when
    /// the range moves; otherwise it reads the address. The address is zero-based, the definition's
    /// range one-based.
    /// </summary>
    public static IExcelImportDefinition CreateImportDefinition(IFilePath filePath, RangeAddressDefinition rangeAddress, NamedRangeDefinition? namedRange)
    {
        IExcelRange excelRange;
        if (namedRange is not null)
        {
            excelRange = new NamedRange(namedRange.Name);
        }
        else
        {
            var definition = rangeAddress.RangeDefinition;
            // Example: a definition spanning columns 0–2 and rows 4–9 becomes columns 1–3 and rows
            // 5–10.
            excelRange = new SpecificExcelRange(rangeAddress.Worksheet, new Range(
                new ConstrainedColumnSpan(definition.StartColumn + 1, definition.EndColumn + 1),
                new ConstrainedRowSpan(definition.StartRow + 1, definition.EndRow + 1)));
        }

        return ExcelImportDefinition.Create(new ExcelAddress(new Dratanor.Data.Primitives.Workbook(filePath, true), excelRange));
    }

    /// <summary>
    /// Keys are paired by position, not compared, so the n-th column or row of the new data is
    /// taken to stand for the n-th of the current data.
    /// </summary>
    public static KeyMap CreateDataKeyMap<T>(RawData<T> currentRawData, RawData<T> newRawData) where T : class
    {
        var columns = currentRawData.Columns;
        var rows = currentRawData.Rows;
        var newColumnDataDefinitions = newRawData.Columns;
        var newRowDataDefinitions = newRawData.Rows;

        // Current columns past the new data's count are dropped, and extra new columns go
        // unmapped: current [a, b, c] against new [x, y] gives a→x and b→y only.
        var mapColumns = columns.Select((x, i) => (Key: x.Key, Index: i))
            .Where(x => x.Index < newColumnDataDefinitions.Length)
            .Select(x => (FromKey: x.Key, ToKey: newColumnDataDefinitions[x.Index].Key));

        // Rows follow the same positional rule as columns.
        var mapRows = rows.Select((x, i) => (Key: x.Key, Index: i))
            .Where(x => x.Index < newRowDataDefinitions.Length)
            .Select(x => (FromKey: x.Key, ToKey: newRowDataDefinitions[x.Index].Key));

        // Union joins the column and row pairs into one sequence and drops identical pairs.
        return KeyMap.Create(mapColumns.Union(mapRows));
    }
}
