/*
 * Builds short display labels for columns, rows, series and categories. Each label is a base name
 * plus a preview of the cell contents along that dimension. Every preview goes through Join, which
 * converts cells to plain text, drops blank ones, shortens long or multi-line values and limits
 * how many appear. Column and row names come from a zero-based index shifted to the one-based
 * numbering the spreadsheet helper takes. When every previewed cell is blank, the label is just
 * the base name without parentheses.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using static Dratanor.Oak.Core.Tables.DimensionDirection;

namespace Dratanor.Oak.Core.Data.Naming;

public sealed class DimensionNaming : IDimensionNaming
{
    private const int MaxStringLength = 10;
    private const int DataStrings = 3;

    public string GetCategoryValueSourceDescription(Processes.Results.ChartCategoryDefinitionResult category, Tables.DimensionDirection seriesDirection, PipelineData data, int maxSeries)
    {
        DataDimensionKey categoryDataKey = category.DataKey;

        // For row series the category is a column key, so its cells are read down every row; for
        // column series the roles swap.
        ImmutableArray<DataDimensionDefinition> dimensions = seriesDirection == Row ? data.Rows : data.Columns;

        Func<DataDimensionKey, CellDataKey> GetCellDataKey = seriesDirection == Row
            ? (rk) => new CellDataKey(categoryDataKey, rk)
            : (ck) => new CellDataKey(ck, categoryDataKey);

        string value = Join(dimensions.Select(x => GetCellDataKey(x.Key)).Select(x => data.GetCell(x).Content), maxSeries, maxStringLength: 30);

        if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
        {
            return $"Category";
        }

        return $"Category ({value})";
    }

    public string GetColumnName(int index)
    {
        // The index is zero-based here and one-based for the helper, so index 0 asks for the first
        // column.
        return ExcelHelper.GetColumnName(index + 1, XlReferenceStyle.A1);
    }

    public string GetColumnValueSourceDescription(DataDimensionKey columnDataDimensionsKey, int index, PipelineData data, int maxRows, bool ellipses = false)
    {
        string value = Join(data.Rows.Select(x => data.GetCell(new CellDataKey(columnDataDimensionsKey, x.Key)).Content), maxRows, maxStringLength: 30, ellipses: ellipses);


        string columnName = GetColumnName(index);

        if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
        {
            return $"{columnName}";
        }

        return $"{columnName} ({value})";
    }

    public string GetRowName(int index)
    {
        return ExcelHelper.GetRowName(index + 1, XlReferenceStyle.A1);
    }

    public string GetRowValueSourceDescription(DataDimensionKey rowDataDimensionKey, int index, PipelineData data, int maxColumns, bool ellipses = false)
    {
        string value = Join(data.Columns.Select(x => data.GetCell(new CellDataKey(x.Key, rowDataDimensionKey)).Content), maxColumns, maxStringLength: 30, ellipses: ellipses);

        string rowName = GetRowName(index);

        if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
        {
            return $"{rowName}";
        }

        return $"{rowName} ({value})";
    }

    public string GetSeriesValueSourceDescription(SeriesDefinition series, Tables.DimensionDirection seriesDirection, PipelineData data, int maxCategories)
    {
        DataDimensionKey seriesDataKey = series.DataKey;

        // This mirrors the category case: a row series is read across every column, and a column
        // series is read down every row.
        ImmutableArray<DataDimensionDefinition> dimensions = seriesDirection == Row ? data.Columns : data.Rows;

        Func<DataDimensionKey, CellDataKey> GetCellDataKey = seriesDirection == Row
            ? (ck) => new CellDataKey(ck, seriesDataKey)
            : (rk) => new CellDataKey(seriesDataKey, rk);

        string value = Join(dimensions.Select(x => GetCellDataKey(x.Key)).Select(x => data.GetCell(x).Content), maxCategories, maxStringLength: 30);

        if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
        {
            return $"Series";
        }

        return $"Series ({value})";
    }

    private static string Join(IEnumerable<Text> cellContents, int take = DataStrings, int maxStringLength = MaxStringLength, bool ellipses = false)
    {
        // One value more than requested is kept so the ellipses branch can tell whether anything
        // was cut. For example, with take 2 over a, b, c, d, three values are kept; ellipses then
        // gives "a, b, ..." and otherwise "a, b". When nothing overflows, no marker appears.
        IEnumerable<string> values = cellContents
            .Select(x => x.ToPlainText())
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .Select(x => SanitizeContent(x, maxStringLength))
            .Take(take + 1);

        if (ellipses)
        {
            values = values.Select((x, i) => i < take ? x : "...");
        }
        else
        {
            values = values.Take(take);
        }

        return string.Join(", ", values);
    }

    private static string SanitizeContent(string text, int maxStringLength)
    {
        // Blank text never reaches this method because Join filters it out first, so the split
        // always yields a first line. Long or multi-line text keeps its first non-empty line, cut
        // to the limit and always followed by "..."; for example, limit 10 turns "Quarterly
        // revenue" into "Quarterly ...".
        if (text.Length > maxStringLength || text.Contains(System.Environment.NewLine))
        {
            text = text.Split([System.Environment.NewLine], StringSplitOptions.RemoveEmptyEntries).First();
            text = $"{text.Substring(0, Math.Min(text.Length, maxStringLength))}...";
        }
        return text;
    }
}
