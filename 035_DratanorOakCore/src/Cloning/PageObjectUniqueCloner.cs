/*
 * Duplicates a page object (a chart, table, Gantt object or any object with modifiers and tags)
 * under new keys, in two passes. GenerateKeyMap pairs the object's key, and the keys of its
 * modifiers, tags, chart series, plot definition and Gantt structure, with freshly generated ones.
 * CloneWithKeyMap applies that map. Most nested parts go to injected cloners, while chart
 * dimensions, table dimension keys and sort rules are rewritten here by direct lookups in the map.
 * Each type check tests the object produced by the step before it, so one object can receive
 * several treatments.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Cloning;

/// <inheritdoc />
public sealed class PageObjectUniqueCloner : IUniqueCloner<IPageObject>
{
    private readonly IUniqueCloner<ChartCategoryStructure> _chartCategoryStructureCloner;
    private readonly IUniqueCloner<GanttStructure> _ganttStructureUniqueCloner;
    /// <summary>
    /// Supplies the new page object key, one per GenerateKeyMap call.
    /// </summary>
    private readonly IUniqueKeyGenerator<PageObjectKey> _keyGenerator;
    private readonly IUniqueCloner<ModifierCollection> _modifierCollectionCloner;
    private readonly IUniqueCloner<IPlotDefinition> _plotDefinitionCloner;
    private readonly IUniqueCloner<ChartSeriesDefinition> _seriesCloner;
    private readonly IUniqueCloner<IStaticGanttObjectStyle> _staticGanttObjectStyleUniqueCloner;
    private readonly IUniqueCloner<IStaticTableObjectStyle> _staticTableObjectStyleUniqueCloner;
    private readonly IUniqueCloner<Tag> _tagCloner;

    ///  <inheritdoc />
    public PageObjectUniqueCloner(IUniqueKeyGenerator<PageObjectKey> keyGenerator, IUniqueCloner<ModifierCollection> modifierCollectionCloner,
        IUniqueCloner<IPlotDefinition> plotDefinitionCloner, IUniqueCloner<Tag> tagCloner, IUniqueCloner<ChartSeriesDefinition> seriesCloner,
        IUniqueCloner<IStaticTableObjectStyle> staticTableObjectStyleUniqueCloner,
        IUniqueCloner<IStaticGanttObjectStyle> staticGanttObjectStyleUniqueCloner,
        IUniqueCloner<ChartCategoryStructure> chartCategoryStructureCloner,
        IUniqueCloner<GanttStructure> ganttStructureUniqueCloner)
    {
        _keyGenerator = keyGenerator;
        _modifierCollectionCloner = modifierCollectionCloner;
        _plotDefinitionCloner = plotDefinitionCloner;
        _tagCloner = tagCloner;
        _seriesCloner = seriesCloner;
        _staticTableObjectStyleUniqueCloner = staticTableObjectStyleUniqueCloner;
        _staticGanttObjectStyleUniqueCloner = staticGanttObjectStyleUniqueCloner;
        _chartCategoryStructureCloner = chartCategoryStructureCloner;
        _ganttStructureUniqueCloner = ganttStructureUniqueCloner;
    }

    /// <summary>
    /// Rebuilds the plot definition, the series and the category structure through the map, then
    /// applies them to the structure in one chain.
    /// </summary>
    private ChartStructure ChartStructure(ChartStructure structure, KeyMap keyMap)
    {
        var plotDefinition = _plotDefinitionCloner.CloneWithKeyMap(structure.PlotDefinition, keyMap);
        var series = Series(structure.Series, keyMap);
        ChartCategoryStructure categoryStructure = _chartCategoryStructureCloner.CloneWithKeyMap(structure.Categories, keyMap);

        var chartStructure = structure
            .WithPlotDefinition(plotDefinition)
            .WithSeries(series)
            .WithCategories(categoryStructure);

        // A dimension is remapped only when it is Manual and the map holds its key. For example, a
        // manual category dimension D1 mapped to D7 becomes Manual(D7), while an automatic
        // dimension, or a manual one with an unmapped key, is kept unchanged.
        if (structure.CategoryDimension.Mode == SettingMode.Manual &&
            keyMap.TryGet(structure.CategoryDimension.Value, out DataDimensionKey categoryDimensionKey))
        {
            var categoryDimensionValue = ModableValue<DataDimensionKey>.Manual(categoryDimensionKey);
            chartStructure = chartStructure.WithCategoryDimension(categoryDimensionValue);
        }

        if (structure.SeriesDimension.Mode == SettingMode.Manual &&
            keyMap.TryGet(structure.SeriesDimension.Value, out DataDimensionKey seriesDimensionKey))
        {
            var seriesDimensionKeyValue = ModableValue<DataDimensionKey>.Manual(seriesDimensionKey);
            chartStructure = chartStructure.WithSeriesDimension(seriesDimensionKeyValue);
        }

        return chartStructure;
    }

    private void MapKeys(ChartStructure structure, KeyMap.Builder builder)
    {
        // Adds the keys of every series and of the plot definition to the shared builder.
        MapKeys(structure.Series, builder);
        builder.Add(_plotDefinitionCloner.GenerateKeyMap(structure.PlotDefinition));
    }

    private void MapKeys(ImmutableArray<ChartSeriesDefinition> series, KeyMap.Builder keyMapBuilder)
    {
        foreach (ChartSeriesDefinition item in series)
        {
            keyMapBuilder.Add(_seriesCloner.GenerateKeyMap(item));
        }
    }

    private void MapKeys(TagCollection tagCollection, KeyMap.Builder keyMapBuilder)
    {
        // Each tag contributes its own map; the clone pass later rebuilds the collection under the
        // cloned tag keys.
        foreach (Tag tag in tagCollection.Tags)
        {
            keyMapBuilder.Add(_tagCloner.GenerateKeyMap(tag));
        }
    }

    private ImmutableArray<ChartSeriesDefinition> Series(ImmutableArray<ChartSeriesDefinition> series, KeyMap keyMap)
    {
        // The foreach walks the array value captured at loop start, since ImmutableArray is a
        // struct, so reassigning series does not disturb the loop. Each Replace swaps the first
        // element equal to the current item for its clone.
        foreach (ChartSeriesDefinition item in series)
        {
            series = series.Replace(item, _seriesCloner.CloneWithKeyMap(item, keyMap));
        }

        return series;
    }

    /// <summary>
    /// Only a Structure is rewritten; any other structure type is returned untouched. The rebuilt
    /// Structure keeps the old Version.
    /// </summary>
    private static TableObject TableObjectStructure(TableObject tableObject, KeyMap keyMap)
    {
        if (tableObject.Structure is not Structure structure)
        {
            return tableObject;
        }

        // Each dimension's DataKey and StructureKey are looked up in the map separately, and the
        // lookup falls back to the original key. For example, DataKey K1 mapped to K9 with an
        // unmapped StructureKey S2 gives K9 and S2.
        DimensionStructure columnStructure = structure.ColumnStructure.Dimensions.Select(x =>
                                                                                             x.WithDataKey(keyMap.GetValueOrDefault(x.DataKey, x.DataKey)))
                                                      .Select(x => x.WithStructureKey(keyMap.GetValueOrDefault(x.StructureKey, x.StructureKey)))
                                                      .ToImmutableArray()
                                                      .Pipe(structure.ColumnStructure.WithDimensions);

        DimensionStructure rowStructure = structure.RowStructure.Dimensions.Select(x =>
                                                                                       x.WithDataKey(keyMap.GetValueOrDefault(x.DataKey, x.DataKey)))
                                                   .Select(x => x.WithStructureKey(keyMap.GetValueOrDefault(x.StructureKey, x.StructureKey)))
                                                   .ToImmutableArray()
                                                   .Pipe(structure.RowStructure.WithDimensions);

        // Sort rules are translated after the dimension keys, on the already rebuilt column and
        // row structures.
        DimensionStructure columnStructureWithUpdatedSortingKeys = UpdateSortingKeys(columnStructure, keyMap);
        rowStructure = UpdateSortingKeys(rowStructure, keyMap);

        DimensionStructure columnStructureWithUpdatedSortingAndFilterKeys = UpdateFilterKeys(columnStructureWithUpdatedSortingKeys, keyMap);
        rowStructure = UpdateFilterKeys(rowStructure, keyMap);

        var updatedStructure = new Structure(columnStructureWithUpdatedSortingAndFilterKeys, rowStructure, structure.Version);

        return tableObject.WithStructure(updatedStructure);
    }

    private TableObject TableObjectStyle(TableObject tableObject, KeyMap keyMap)
    {
        // Only the static style is cloned here; Pipe passes the cloned style into WithStaticStyle.
        return _staticTableObjectStyleUniqueCloner.CloneWithKeyMap(tableObject.Style, keyMap)
                                                   .Pipe(tableObject.WithStaticStyle);
    }

    private TagCollection TagCollection(TagCollection tagCollection, KeyMap keyMapper)
    {
        // The dictionary is keyed by each clone's own TagKey, so it reflects the new keys. The
        // builder's Add throws if two cloned tags end up with the same TagKey.
        var tagDictionaryBuilder = ImmutableDictionary.CreateBuilder<TagKey, Tag>();

        foreach (Tag item in tagCollection.Tags)
        {
            Tag clone = _tagCloner.CloneWithKeyMap(item, keyMapper);
            tagDictionaryBuilder.Add(clone.TagKey, clone);
        }

        return DocumentModel.TagCollection.Create(tagDictionaryBuilder.ToImmutable());
    }

    private static DimensionStructure UpdateFilterKeys(DimensionStructure dimensionStructure, KeyMap keyMap)
    {
        _ = dimensionStructure.FilterDefinition;

        return dimensionStructure;
    }

    private static DimensionStructure UpdateSortingKeys(DimensionStructure dimensionStructure, KeyMap keyMap)
    {
        // A dimension without a sorting definition is returned as is.
        if (dimensionStructure.SortingDefinition is null)
        {
            return dimensionStructure;
        }

        // Each rule keeps its direction and position, and its SortKey is translated through the
        // map, falling back to the original key when unmapped.
        var sortingDefinition = new SortingDefinition([
            ..
            dimensionStructure.SortingDefinition.Rules.Select(x => new SortingDefinitionRule(keyMap.GetValueOrDefault(x.SortKey, x.SortKey),
                x.SortDirection))
        ]);

        return dimensionStructure.WithSortingDefinition(sortingDefinition);
    }

    ///  <inheritdoc />
    public IPageObject CloneWithKeyMap(IPageObject original, KeyMap keyMap)
    {
        var key = original.Key;

        // The object's key is replaced only when the map holds it; otherwise the original key
        // stays.
        if (keyMap.TryGet(key, out PageObjectKey newKey))
        {
            original = original.WithKey(newKey);
        }

        // Modifiers are cloned before tags. Assigning the result back to original lets the chart,
        // table and Gantt checks see the updated object.
        if (original is IModifiablePageObject modifiableItem)
        {
            ModifierCollection modifierCollection = _modifierCollectionCloner.CloneWithKeyMap(modifiableItem.Modifiers, keyMap);
            modifiableItem = modifiableItem.WithModifiers(modifierCollection);

            TagCollection tagCollection = TagCollection(modifiableItem.TagCollection, keyMap);
            modifiableItem = modifiableItem.WithTagCollection(tagCollection);

            original = modifiableItem;
        }

        if (original is ChartObject chartObject)
        {
            ChartStructure chartStructure = ChartStructure(chartObject.Structure, keyMap);
            chartObject = chartObject.WithStructure(chartStructure);
            original = chartObject;
        }

        if (original is TableObject tableObject)
        {
            // Style first, then structure. Each returns a new TableObject, which is passed on to
            // the next step.
            tableObject = TableObjectStyle(tableObject, keyMap);
            tableObject = TableObjectStructure(tableObject, keyMap);
            original = tableObject;
        }

        if (original is GanttObject ganttObject)
        {
            // Both the Gantt style and the Gantt structure are cloned through the same map.
            ganttObject = ganttObject.WithStyle(_staticGanttObjectStyleUniqueCloner.CloneWithKeyMap(ganttObject.Style, keyMap));
            ganttObject = ganttObject.WithStructure(_ganttStructureUniqueCloner.CloneWithKeyMap(ganttObject.Structure, keyMap));
            original = ganttObject;
        }

        return original;
    }

    ///  <inheritdoc />
    public KeyMap GenerateKeyMap(IPageObject original)
    {
        KeyMap.Builder builder = KeyMap.CreateBuilder();

        var key = original.Key;
        // The object's own key is always paired with a fresh generated key, with no empty-key test
        // like the one used for pages and modifier cores.
        builder.Add(key, _keyGenerator.GetNext());

        // Nested keys are added only for modifiable, chart and Gantt objects; for a Gantt object
        // only the structure is mapped, not the style.
        if (original is IModifiablePageObject modifiableItem)
        {
            builder.Add(_modifierCollectionCloner.GenerateKeyMap(modifiableItem.Modifiers));
            MapKeys(modifiableItem.TagCollection, builder);
        }

        if (original is ChartObject chartObject)
        {
            MapKeys(chartObject.Structure, builder);
        }

        if (original is GanttObject ganttObject)
        {
            builder.Add(_ganttStructureUniqueCloner.GenerateKeyMap(ganttObject.Structure));
        }

        return builder.Create();
    }
}
