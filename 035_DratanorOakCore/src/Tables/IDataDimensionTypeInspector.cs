/*
 * Works out a dimension's type from a bracketed marker written in the data itself. The passthrough
 * inspector always answers null. The column and row inspectors each read one cell, where the
 * dimension meets the first row or the first column. They lowercase that cell's single text run,
 * strip the surrounding brackets and map the word to a DimensionType. A cell that is not a single
 * inline text, lacks the brackets or holds an unknown word yields null.
 */
using System.Collections.Immutable;
using System.Text.Json;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Tables;

public partial interface IDataDimensionTypeInspector
{
}

/// <summary>
/// Shared stateless instance for callers that never take dimension types from data.
/// </summary>
public sealed class PassthroughDataDimensionTypeInspector : IDataDimensionTypeInspector
{
    //=== [Singleton Instance] ================================================

    public static readonly PassthroughDataDimensionTypeInspector Instance = new();

    //=== [Implementation of Interface] =======================================

    public DimensionType? GetDataDimensionType(StructureDimensionDefinition dimension)
    {
        return null;
    }
}

/// <summary>
/// Reads the marker of a column dimension from that column's cell in the first data row.
/// </summary>
public sealed class ColumnDimensionTypeByDataInspector : IDataDimensionTypeInspector
{
    //=== [Internals] =========================================================

    private readonly DimensionStructure _columnStructure;
    private readonly PipelineData _data;

    //=== [Constructor] =======================================================

    public static ColumnDimensionTypeByDataInspector Create(DimensionStructure columnStructure, PipelineData data) => new
    (
        columnStructure,
        data
    );

    private ColumnDimensionTypeByDataInspector(DimensionStructure columnStructure, PipelineData data)
    {
        _columnStructure = columnStructure;
        _data = data;
    }

    //=== [Implementation of Interface] =======================================

    public DimensionType? GetDataDimensionType(StructureDimensionDefinition dimension)
    {
        // With fewer than two rows there is no marker row plus content to inspect, so no type is
        // reported.
        if (_data.Rows.Length < 2) return null;

        var datakeysA = _data.Rows[0].Key;

        // The key is built as column key first, then row key; the row inspector builds it the
        // other way round.
        var cellKey = new CellDataKey(dimension.DataKey, datakeysA);
        var cell = _data.GetCell(cellKey);

        // Only a cell holding exactly one inline text run can carry a marker; any richer content
        // is ignored.
        if (!cell.Content.IsSingleInline(out TextRun text)) return null;

        // Lowercasing makes the match case-insensitive, so "[Header]" and "[HEADER]" both become
        // "[header]".
        ReadOnlySpan<char> span = text.Text.ToLowerInvariant().AsSpan();

        // Needs at least one character between the brackets, so "[]" and "[x" are rejected.
        if (span.Length < 3 || span[0] != '[' || span[^1] != ']') return null;

        var innerSpan = span[1..^1];

        // For example, "[Mapping]" becomes "mapping" and maps to Map, while "[total]" maps to
        // nothing here because the column table has no totals.
        var result = innerSpan.ToString() switch
        {
            "map" or "mapping" => DimensionType.Map,
            "header" => DimensionType.Header,
            "actual" => DimensionType.Current,
            "deviation" => DimensionType.Deviation,
            "content" or "normal" or "standard" => DimensionType.Content,
            _ => (DimensionType?)null
        };

        return result;
    }
}

/// <summary>
/// Reads the marker of a row dimension from that row's cell in the first column.
/// </summary>
public sealed class RowDimensionTypeByDataInspector : IDataDimensionTypeInspector
{
    //=== [Internals] =========================================================

    private readonly PipelineData _data;
    private readonly DimensionStructure _rowStructure;

    //=== [Constructor] =======================================================

    public static RowDimensionTypeByDataInspector Create(DimensionStructure rowStructure, PipelineData data) => new
    (
        rowStructure,
        data
    );

    private RowDimensionTypeByDataInspector(DimensionStructure rowStructure, PipelineData data)
    {
        _rowStructure = rowStructure;
        _data = data;
    }

    //=== [Implementation of Interface] =======================================

    public DimensionType? GetDataDimensionType(StructureDimensionDefinition dimension)
    {
        if (_data.Rows.Length < 2) return null;

        var datakeysA = _data.Columns[0].Key;

        var cellKey = new CellDataKey(datakeysA, dimension.DataKey);
        var cell = _data.GetCell(cellKey);

        if (!cell.Content.IsSingleInline(out TextRun text)) return null;

        ReadOnlySpan<char> span = text.Text.ToLowerInvariant().AsSpan();

        if (span.Length < 3 || span[0] != '[' || span[^1] != ']') return null;

        var innerSpan = span[1..^1];

        // This table accepts more words than the column table, including grouping, subheader,
        // total, subtotal and KPI markers; "[Sub-Total]" becomes "sub-total", which maps to
        // SubTotal.
        var result = innerSpan.ToString() switch
        {
            "map" or "mapping" => DimensionType.Map,
            "group" or "grouping" or "category" => DimensionType.Category,
            "header" => DimensionType.Header,
            "subheader" or "sub-header" => DimensionType.Subheader,
            "sum" or "total" => DimensionType.Total,
            "subtotal" or "sub-total" => DimensionType.SubTotal,
            "kpi" or "share" => DimensionType.KPI,
            "content" or "standard" or "normal" => DimensionType.Content,
            _ => (DimensionType?)null
        };

        return result;
    }
}
