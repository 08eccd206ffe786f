/*
 * Checks the labels that FilterNaming gives to row and column filters, built from the positions of
 * their dimensions in the table. It also checks that the instance resolver returns an empty name
 * when the page object has no result. Dimensions builds numbered dimension results, and Keys picks
 * the structure keys at given indices.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Filtering.Naming;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Tables;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.OakCore.Filtering;

/// <summary>
/// The names a table's row and column filters are shown under: positions in the table, neighbours
/// joined into ranges, long lists cut short; a filter on an object without a result has no name.
/// </summary>
public sealed class FilterNamingTests
{
    /// <summary>
    /// Each dimension's index equals its position, so index 0 is the first row or column.
    /// </summary>
    private static ImmutableArray<StructureDimensionResult> Dimensions(int count) =>
        [.. Enumerable.Range(0, count).Select(index => new StructureDimensionResult(
            new StructureDimensionDefinition(StructureDimensionKey.CreateUnique(), DataDimensionKey.CreateUnique(), GridLength.Star), index, true))];

    private static ImmutableHashSet<StructureDimensionKey> Keys(ImmutableArray<StructureDimensionResult> dimensions, params int[] indices) =>
        [.. indices.Select(index => dimensions[index].StructureKey)];

    [Fact]
    public void Neighbouring_rows_and_columns_are_named_as_ranges_and_long_lists_are_cut_short()
    {
        var rows = Dimensions(10);
        var columns = Dimensions(4);

        // Indices 6, 0, 3, 2, 4 are sorted and shown one-based as 1, 3, 4, 5, 7. The run 3 to 5
        // collapses into 3-5.
        Assert.Equal("Row 1, 3-5, 7", FilterNaming.GetName(RowsFilter.Default.WithDimensions(Keys(rows, 6, 0, 3, 2, 4)), rows));
        // Here the groups are 1, 3-5, 7 and 9. The name keeps the first two groups and ends with
        // an ellipsis, whereas the three groups above are shown in full.
        Assert.Equal("Row 1, 3-5, ...", FilterNaming.GetName(RowsFilter.Default.WithDimensions(Keys(rows, 0, 2, 3, 4, 6, 8)), rows));
        // Columns are named with letters: indices 1, 2 and 3 are columns B, C and D, joined as
        // B-D.
        Assert.Equal("Column B-D", FilterNaming.GetName(ColumnsFilter.Default.WithDimensions(Keys(columns, 3, 1, 2)), columns));
    }

    [Fact]
    public void A_filter_on_a_page_object_without_a_result_has_no_name()
    {
        // The fake inspector returns null for every page object. The modifier name resolver is a
        // fake left unconfigured.
        var naming = new FilterNaming(
            FakeHost.Create<IResultInspector>(("FindPageObjectResult", (Func<PageObjectKey, IPageObjectResult?>)(_ => null))),
            FakeHost.Create<IModifierNameResolver>());

        // Resolve returns an empty string rather than throwing.
        Assert.Equal(string.Empty, naming.Resolve(PageObjectKey.CreateUnique(), RowsFilter.Default));
    }
}
