using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// The categories a chart keeps, in order, with the categories the user excluded. An empty list
/// lets the categories follow the data.
/// </summary>
public sealed class ChartCategoryStructure : IEquatable<ChartCategoryStructure>
{
    public static ChartCategoryStructure Empty { get; } = new([], []);

    private ChartCategoryStructure(ImmutableArray<ChartCategoryDefinition> categories, ImmutableHashSet<StructureDimensionKey> excludeCategories,
        ChartSortingDefinition? sortingDefinition = null)
    {
        Categories = categories;
        ExcludeCategories = excludeCategories;
        SortingDefinition = sortingDefinition;
    }

    public ImmutableArray<ChartCategoryDefinition> Categories { get; }

    /// <summary>
    /// Categories that stay out even while the data still holds them.
    /// </summary>
    public ImmutableHashSet<StructureDimensionKey> ExcludeCategories { get; }

    /// <summary>
    /// The order the user chose to sort the categories in (the chart's sort commands set it); null keeps the stored order.
    /// </summary>
    public ChartSortingDefinition? SortingDefinition { get; }

    public static ChartCategoryStructure Create(ImmutableArray<ChartCategoryDefinition> categories) => new(categories, []);

    public ChartCategoryStructure WithCategories(ImmutableArray<ChartCategoryDefinition> categories) => new(categories, ExcludeCategories, SortingDefinition);

    public ChartCategoryStructure WithExcludeCategories(ImmutableHashSet<StructureDimensionKey> excludeCategories) => new(Categories, excludeCategories, SortingDefinition);

    public ChartCategoryStructure WithSortingDefinition(ChartSortingDefinition? sortingDefinition) => new(Categories, ExcludeCategories, sortingDefinition);

    /// <summary>
    /// Keeps the stored categories whose data dimension is still there, in their order, and adds
    /// one category for each data dimension that has none yet, in data order. The special keys
    /// (the dimension that names the series) never become categories.
    /// </summary>
    public ChartCategoryStructure GenerateDerivedCategories(ImmutableArray<DataDimensionDefinition> categoryDimensions,
        ImmutableHashSet<DataDimensionKey> specialKeys, IPlotDefinition plotDefinition, DataDimensionKey? categoryDimension,
        ImmutableArray<DataDimensionDefinition> seriesDimensions, Func<DataDimensionKey, StructureDimensionKey> generateDeterministicCategoryKey,
        Func<DataDimensionKey, DataDimensionKey, ContentCell> getCellData)
    {
        var dataKeys = categoryDimensions.Select(x => x.Key).ToImmutableHashSet();
        var storedKeys = Categories.Select(x => x.DataKey).ToImmutableHashSet();

        var newCategories = categoryDimensions
            .Select(x => x.Key)
            .Where(x => !storedKeys.Contains(x) && !specialKeys.Contains(x))
            .Select(x => ChartCategoryDefinition.Create(generateDeterministicCategoryKey(x), x));

        return Categories
            .Where(x => dataKeys.Contains(x.DataKey) && !specialKeys.Contains(x.DataKey))
            .Concat(newCategories)
            .DistinctBy(x => x.StructureKey)
            .ToImmutableArray()
            .Pipe(WithCategories);
    }

    /// <summary>
    /// Appends a category for each data key. A key whose category exists and is not excluded is
    /// refused.
    /// </summary>
    public ChartCategoryStructure Add(ImmutableArray<DataDimensionKey> keys)
    {
        var builder = Categories.ToBuilder();
        foreach (var key in keys)
        {
            builder.Add(CreateCategory(key, builder));
        }

        return WithCategories(builder.ToImmutable());
    }

    /// <summary>
    /// Inserts each key before or after the category of the insertion point at the same index; a
    /// key whose insertion point has no category is skipped.
    /// </summary>
    public ChartCategoryStructure Add(ImmutableArray<DataDimensionKey> insertionPoints, bool isAfter, ImmutableArray<DataDimensionKey> keys)
    {
        var builder = Categories.ToBuilder();
        for (var i = 0; i < keys.Length; i++)
        {
            var index = builder.FindIndex(x => x.DataKey == insertionPoints[i]);
            if (index == -1)
                continue;

            builder.Insert(isAfter ? index + 1 : index, CreateCategory(keys[i], builder));
        }

        return WithCategories(builder.ToImmutable());
    }

    /// <summary>
    /// Removes the categories and excludes them (or the given keys), so the next snapshot does not
    /// derive them again from the data.
    /// </summary>
    public ChartCategoryStructure Delete(ImmutableHashSet<StructureDimensionKey> toDelete, ImmutableHashSet<StructureDimensionKey>? toExclude = null)
        => new(Categories.Where(x => !toDelete.Contains(x.StructureKey)).ToImmutableArray(), ExcludeCategories.Union(toExclude ?? toDelete), SortingDefinition);

    /// <summary>
    /// Stores false only where the data shows the category; where the data hides it, null follows
    /// the data.
    /// </summary>
    public ChartCategoryStructure Hide(ImmutableArray<StructureDimensionKey> keys, DataDimensionVisibility visibility)
        => WithVisibility(keys, x => visibility.IsVisible(x.DataKey) ? false : null);

    /// <summary>
    /// Stores true only where the data hides the category; where the data shows it, null follows
    /// the data.
    /// </summary>
    public ChartCategoryStructure Unhide(ImmutableArray<StructureDimensionKey> keys, DataDimensionVisibility visibility)
        => WithVisibility(keys, x => !visibility.IsVisible(x.DataKey) ? true : null);

    private ChartCategoryStructure WithVisibility(ImmutableArray<StructureDimensionKey> keys, Func<ChartCategoryDefinition, bool?> isVisible)
        => Categories.Select(x => keys.Contains(x.StructureKey) ? x.WithIsVisible(isVisible(x)) : x).ToImmutableArray().Pipe(WithCategories);

    private ChartCategoryDefinition CreateCategory(DataDimensionKey key, ImmutableArray<ChartCategoryDefinition>.Builder existing)
    {
        var structureKey = ChartStructure.GenerateDeterministicCategoryKey(key);
        if (!ExcludeCategories.Contains(structureKey) && existing.Any(x => x.StructureKey == structureKey))
        {
            throw new ArgumentException($"Cannot add category: a category with Key '{structureKey}' already exists.", nameof(key));
        }

        return ChartCategoryDefinition.Create(structureKey, key);
    }

    public bool Equals(ChartCategoryStructure? other)
        => ReferenceEquals(this, other) ||
           other is not null && Categories.SequenceEqual(other.Categories) && ExcludeCategories.SetEquals(other.ExcludeCategories)
           && SortingDefinition == other.SortingDefinition;

    public override bool Equals(object? obj) => Equals(obj as ChartCategoryStructure);

    public override int GetHashCode() => Categories.Length;

    /// <summary>
    /// Categories are member 0 and the exclusions member 1.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ChartCategoryStructure>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableArray<ChartCategoryDefinition>>(0, nameof(Categories));
            RegisterMember<ImmutableHashSet<StructureDimensionKey>>(1, nameof(ExcludeCategories));
            RegisterMember<ChartSortingDefinition?>(2, nameof(SortingDefinition));
        }
    }
}
