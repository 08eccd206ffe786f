using System.Collections.Immutable;
using System.Globalization;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables.Sorting;

namespace Dratanor.Oak.Core.Tables;

/// <summary>
/// Orders the dimensions of a table by the values of their cells in the dimensions that the sorting
/// rules name; the first rule decides first, later rules break ties, equal values keep their order.
/// </summary>
public static class DimensionStructureSorting
{
    private static readonly ValueComparer s_valueComparer = new();

    /// <summary>
    /// A financial table takes its row and column types from its layout, so its order stays fixed.
    /// </summary>
    public static bool IsSortingSupported(TableObjectKind kind) => kind != TableObjectKind.FinancialTable;

    public static ImmutableArray<StructureDimensionDefinition> Sort(
        ImmutableArray<StructureDimensionDefinition> definitions,
        SortingDefinition? sortingDefinition,
        PipelineData data,
        Func<DataDimensionKey, DataDimensionKey, CellDataKey> cellDataKeyGenerator,
        CultureInfo culture)
    {
        if (sortingDefinition == null || sortingDefinition.Rules.IsEmpty)
            return definitions;

        IOrderedEnumerable<StructureDimensionDefinition>? ordered = null;
        foreach (var rule in sortingDefinition.Rules)
        {
            Func<StructureDimensionDefinition, IComparable?> value = x => GetValue(data.GetCell(cellDataKeyGenerator(x.DataKey, rule.SortKey)));
            var comparer = Comparer<IComparable?>.Create((a, b) => Compare(a, b, culture));
            ordered = rule.SortDirection == SortingDirection.Ascending
                ? ordered == null ? definitions.OrderBy(value, comparer) : ordered.ThenBy(value, comparer)
                : ordered == null ? definitions.OrderByDescending(value, comparer) : ordered.ThenByDescending(value, comparer);
        }

        return ordered!.ToImmutableArray();
    }

    /// <summary>
    /// Like <see cref="Sort" />, but header and footer dimensions keep their places; only the
    /// dimensions between them change order.
    /// </summary>
    public static ImmutableArray<StructureDimensionDefinition> SortFixedHeadersFooters(
        ImmutableArray<StructureDimensionDefinition> definitions,
        SortingDefinition? sortingDefinition,
        PipelineData data,
        Func<DataDimensionKey, DataDimensionKey, CellDataKey> cellDataKeyGenerator,
        CultureInfo culture)
    {
        static bool IsFixed(StructureDimensionDefinition x) => x.DimensionType is DimensionType.Header or DimensionType.Footer;

        var sorted = Sort(definitions.Where(x => !IsFixed(x)).ToImmutableArray(), sortingDefinition, data, cellDataKeyGenerator, culture);
        var next = 0;
        return definitions.Select(x => IsFixed(x) ? x : sorted[next++]).ToImmutableArray();
    }

    private static int Compare(IComparable? x, IComparable? y, CultureInfo culture) =>
        x is string a && y is string b ? string.Compare(a, b, culture, CompareOptions.IgnoreCase) : s_valueComparer.Compare(x, y);

    /// <summary>
    /// A cell of one number, date or truth value sorts by that value; other text by its plain text;
    /// an empty cell has no value and sorts first.
    /// </summary>
    private static IComparable? GetValue(ContentCell cell)
    {
        if (cell.Content.IsEmpty)
            return null;

        return cell.Content.IsSingleInline(out var inline) switch
        {
            true when inline is NumberRun number => number.Number.Value,
            true when inline is DateTimeRun date => date.DateTime.Value,
            true when inline is BooleanRun boolean => boolean.State,
            _ => cell.Content.ToPlainText(),
        };
    }
}
