using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using static Dratanor.Oak.Core.DocumentModel.ChartStructure;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using System.Collections.Immutable;
using Ordering = Dratanor.Oak.Core.Tables.Dimensions.Ordering;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Inserts new category definitions next to existing categories of a chart.
/// </summary>
public sealed class InsertChartCategoriesProcess(ImmutableDictionary<StructureDimensionKey, ImmutableArray<ChartCategoryDefinition>> categories,
                                                 Ordering ordering)
    : IProcess<Snapshot, ChartStructure>
{
    /// <summary>
    /// Gets the category definitions to insert, keyed by dimension.
    /// </summary>
    public ImmutableDictionary<StructureDimensionKey, ImmutableArray<ChartCategoryDefinition>> Categories { get; } = categories;

    /// <summary>
    /// Gets the ordering direction for the inserted categories relative to the already existing dimension categories.
    /// </summary>
    public Ordering Ordering { get; } = ordering;

    /// <summary>
    /// Each existing category is emitted in place. When its key appears in Categories, the new
    /// definitions listed under that key are placed around it. The dictionary lookup means each
    /// key's group is inserted at most once per matching category.
    /// </summary>
    private IEnumerable<ChartCategoryDefinition> Map(ChartCategoryDefinitionResult category)
    {
        // Categories without new definitions pass through, baked, in their original order.
        if (!Categories.TryGetValue(category.StructureKey, out var existing))
            yield return category.Bake();
        else
        {
            switch (Ordering)
            {
                // After: the existing category comes first and the new definitions follow it. For
                // example, existing A with new [x, y] gives A, x, y.
                case Ordering.After:
                    yield return category.Bake();
                    foreach (var childCategory in existing)
                        yield return childCategory;
                    break;
                // Before: the new definitions come first and then the existing category. For
                // example, existing A with new [x, y] gives x, y, A.
                case Ordering.Before:
                    foreach (var childCategory in existing)
                        yield return childCategory;
                    yield return category.Bake();
                    break;
                // Any other Ordering value behaves like After.
                default:
                    yield return category.Bake();
                    foreach (var childCategory in existing)
                        yield return childCategory;
                    break;
            }
        }
    }

    ChartCategoryStructure Resolve(ChartCategoryStructureResult input)
    {
        // SelectMany keeps the original category order and splices each inserted group next to its
        // key.
        return ChartCategoryStructure.Create(input.Categories.SelectMany(Map).ToImmutableArray());
    }

    /// <summary>
    /// Applies the insertion and returns the updated structure.
    /// </summary>
    /// <param name="structure">The structure snapshot to update.</param>
    /// <returns>The updated structure.</returns>
    public ChartStructure Resolve(Snapshot structure)
    {
        // Only the categories are replaced. The rest of the original structure is carried over
        // through WithCategories.
        return Resolve(structure.Categories).Pipe(structure.Original.WithCategories);
    }
}
