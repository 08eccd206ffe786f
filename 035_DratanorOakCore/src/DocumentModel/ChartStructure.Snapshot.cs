/*
 * Resolves a ChartStructure against one PipelineData table into a Snapshot. The Snapshot records
 * which data dimensions act as categories and series, which dimension labels the categories and
 * which names the series, the plot definition with its generated series, and the category list
 * with visibility resolved. CreateSnapshot picks the orientation, then scatter and standard plots
 * take separate paths. Both paths resolve dimensions, read visibility from the data, generate
 * series and categories, and drop excluded keys. The public mutators other than RemapKeys write
 * the snapshot's generated series or derived categories back into a new ChartStructure built from
 * Original.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Tables;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.DocumentModel;

public sealed partial class ChartStructure
{
    /// <summary>
    /// Immutable result of resolving the owning ChartStructure against one data table.
    /// PlotDefinition holds the generated series in Manual mode, while Original keeps the
    /// automatic-mode definition the snapshot came from. Instances come only from CreateSnapshot
    /// because the constructor is private.
    /// </summary>
    public sealed class Snapshot
    {
        /// <summary>
        /// Visibility reported by the category-side data dimensions, handed to the derived
        /// structure's Hide and Unhide calls.
        /// </summary>
        private readonly DataDimensionVisibility _categoriesDataDimensionVisibility;
        /// <summary>
        /// Category structure the mutators write back into Original. It is generated from the data
        /// on the standard path. The scatter path and the standard empty-data branch use Original's
        /// categories, and the scatter empty-data branch uses ChartCategoryStructure.Empty.
        /// </summary>
        private readonly ChartCategoryStructure _derivedStructure;
        /// <summary>
        /// Visibility reported by the series-side data dimensions; Bake, HideSeries and
        /// UnhideSeries compare against it to decide whether a series needs an explicit IsVisible
        /// or can follow the data.
        /// </summary>
        private readonly DataDimensionVisibility _seriesDataDimensionVisibility;

        /// <summary>
        /// With Column, rows become categories and columns become series; otherwise the reverse.
        /// The cell accessor always takes the category-side key first and the series-side key
        /// second. The lambdas reorder them so that the key from data.Columns is the first
        /// CellDataKey argument in both directions, which matches DataDimensionKeysToCell.
        /// </summary>
        public static Snapshot CreateSnapshot(ChartStructure chartStructure, PipelineData data)
        {
            if (chartStructure.SeriesDirection == DimensionDirection.Column)
            {
                return CreateSnapshot(chartStructure, data,
                    data.Rows, data.Columns, (c, r) => data.GetCell(new CellDataKey(r, c)));
            }

            return CreateSnapshot(chartStructure, data,
                data.Columns, data.Rows, (c, r) => data.GetCell(new CellDataKey(c, r)));
        }

        private Snapshot(ChartStructure original,
            PipelineData data,
            ChartCategoryStructure derivedCategoryStructure,
            ChartCategoryStructureResult categories,
            IPlotDefinition plotDefinition,
            DimensionDirection seriesDirection,
            DataDimensionKey? categoryDimension,
            DataDimensionKey? seriesDimension,
            DataDimensionVisibility seriesDataDimensionVisibility,
            DataDimensionVisibility categoriesDataDimensionVisibility)
        {
            Original = original;
            Data = data;
            _derivedStructure = derivedCategoryStructure;
            Categories = categories;
            PlotDefinition = plotDefinition;
            SeriesDirection = seriesDirection;
            CategoryDimension = categoryDimension;
            SeriesDimension = seriesDimension;
            _seriesDataDimensionVisibility = seriesDataDimensionVisibility;
            _categoriesDataDimensionVisibility = categoriesDataDimensionVisibility;
        }

        public ChartCategoryStructureResult Categories { get; }
        public DataDimensionKey? CategoryDimension { get; }
        public PipelineData Data { get; }
        /// <summary>
        /// True when the resolved category list is empty, as with the empty result built when the
        /// data has no rows or no columns.
        /// </summary>
        public bool HasInvalidStructure => Categories.IsEmpty();
        public ChartStructure Original { get; }
        public IPlotDefinition PlotDefinition { get; }
        public DataDimensionKey? SeriesDimension { get; }
        public DimensionDirection SeriesDirection { get; }

        /// <summary>
        /// Counts exclusions stored on Original, series plus categories; it reads
        /// Original.Categories, whereas HasCategoryExclude reads the derived structure.
        /// </summary>
        public int ExcludeCount
        {
            get => Original.ExcludeSeries.Count + Original.Categories.ExcludeCategories.Count;
        }

        /// <summary>
        /// Automatic may choose a date, value or text axis from the cell contents. DateValue tries
        /// a date axis first. Any other mode yields a plain category axis without looking at the
        /// data.
        /// </summary>
        private static ICategoryAxisSettings AutoConfigureCategoryAxis(
            IPlotDefinitionWithCategoryAxis plotDefinition,
            AutomaticCategoryAxisSettings automaticCategoryAxis,
            DataDimensionKey? categoryDimension,
            IEnumerable<ChartCategoryDefinitionResult> categories,
            Func<DataDimensionKey, DataDimensionKey, ContentCell> getCellData,
            bool stackedSupportsDateAxis)
        {
            return automaticCategoryAxis.PreferredMode switch
            {
                CategoryAxisPreferredMode.Automatic => ConfigureAutomaticAxis(plotDefinition, automaticCategoryAxis, categories, categoryDimension, getCellData, stackedSupportsDateAxis),
                CategoryAxisPreferredMode.DateValue => ConfigureDateAxis(plotDefinition, automaticCategoryAxis, categories, categoryDimension, getCellData, stackedSupportsDateAxis),
                _ => ConfigureTextAxis(plotDefinition, automaticCategoryAxis)
            };
        }

        /// <summary>
        /// Converts each generated series back into a ChartSeriesDefinition in order. The builder
        /// is sized to the exact item count because MoveToImmutable throws when count and capacity
        /// differ.
        /// </summary>
        private ImmutableArray<ChartSeriesDefinition> BakeSeries()
        {
            var seriesBuilder = ImmutableArray.CreateBuilder<ChartSeriesDefinition>(PlotDefinition.Series.Items.Length);

            foreach (var series in PlotDefinition.Series.Items)
            {
                seriesBuilder.Add(series.Bake());
            }

            return seriesBuilder.MoveToImmutable();
        }

        /// <summary>
        /// Chooses an axis from the label cells of the given categories, in this order. True date
        /// cells give a date axis if the plot supports one. Numbers that infer to dates give one
        /// only if the plot is also continuous. Strictly increasing numbers on a continuous plot
        /// give a value axis. Anything else gives a category axis. Example: labels 2, 4, 9 that do
        /// not infer to dates, on a continuous plot, yield a value axis; 2, 9, 4 fall through to a
        /// category axis.
        /// </summary>
        private static ICategoryAxisSettings ConfigureAutomaticAxis(
            IPlotDefinitionWithCategoryAxis plotDefinition,
            AutomaticCategoryAxisSettings automaticCategoryAxis,
            IEnumerable<ChartCategoryDefinitionResult> categories,
            DataDimensionKey? categoryDimension,
            Func<DataDimensionKey, DataDimensionKey, ContentCell> getCellData,
            bool stackedSupportsDateAxis)
        {
            if (categoryDimension.HasValue)
            {
                var cells = categories
                    .Select(x => getCellData(x.DataKey, categoryDimension.Value))
                    .Select(x => x.Content)
                    .Memoize();

                var isContinuous = plotDefinition.IsContinuous();
                // When the StackedSupportsDateAxis flag is set, the check ignores continuity, so
                // the plot types listed in SupportsDateAxis can take the true-date branch even
                // when not continuous. With no categories, each All check passes on the empty
                // sequence, so a plot that supports dates gets a date axis.
                var supportsDateAxis = SupportsDateAxis(plotDefinition, isContinuous, stackedSupportsDateAxis);

                // PlotDefinitions that can handle true dates are allowed to convert to date axis
                if (supportsDateAxis && cells.All(IsTrueDateCell))
                {
                    return automaticCategoryAxis.ToDateCategoryAxisSettings();
                }

                // PlotDefinitions that can handle inferred dates are allowed to convert to date axis if they are continuous
                if (supportsDateAxis && isContinuous && cells.All(IsInferredDateCell))
                {
                    return automaticCategoryAxis.ToDateCategoryAxisSettings();
                }

                if (plotDefinition.IsContinuous() && IsAllStrictlyIncreasingNumbers(cells))
                {
                    return automaticCategoryAxis.ToValueCategoryAxisSettings();
                }
            }

            // Text fallback; it is also the only outcome when no category label dimension was
            // resolved, because there are then no cells to inspect.
            return automaticCategoryAxis.ToCategoryAxisSettings(
                plotDefinition.DefaultPointDistribution,
                plotDefinition.AvailablePointDistributions);
        }

        /// <summary>
        /// Any content that CalculationModule.DateFromData can read counts as a date here, with no
        /// true-date or inferred-date distinction, and continuity matters only through
        /// SupportsDateAxis. When dates fail, it uses the same value-axis and text fallbacks as
        /// ConfigureAutomaticAxis.
        /// </summary>
        private static ICategoryAxisSettings ConfigureDateAxis(
            IPlotDefinitionWithCategoryAxis plotDefinition,
            AutomaticCategoryAxisSettings automaticCategoryAxis,
            IEnumerable<ChartCategoryDefinitionResult> categories,
            DataDimensionKey? categoryDimension,
            Func<DataDimensionKey, DataDimensionKey, ContentCell> getCellData,
            bool stackedSupportsDateAxis)
        {
            if (categoryDimension.HasValue)
            {
                var cells = categories
                    .Select(x => getCellData(x.DataKey, categoryDimension.Value))
                    .Select(x => x.Content)
                    .Memoize();

                var isDate = cells.Select(x => CalculationModule.DateFromData(x)).All(x => x.HasValue);
                var isContinuous = plotDefinition.IsContinuous();

                if (SupportsDateAxis(plotDefinition, isContinuous, stackedSupportsDateAxis) && isDate)
                {
                    return automaticCategoryAxis.ToDateCategoryAxisSettings();
                }

                if (plotDefinition.IsContinuous() && IsAllStrictlyIncreasingNumbers(cells))
                {
                    return automaticCategoryAxis.ToValueCategoryAxisSettings();
                }
            }

            return automaticCategoryAxis.ToCategoryAxisSettings(
                plotDefinition.DefaultPointDistribution,
                plotDefinition.AvailablePointDistributions);
        }

        private static CategoryAxisSettings ConfigureTextAxis(
            IPlotDefinitionWithCategoryAxis plotDefinition,
            AutomaticCategoryAxisSettings automaticCategoryAxis)
        {
            return automaticCategoryAxis.ToCategoryAxisSettings(
                plotDefinition.DefaultPointDistribution,
                plotDefinition.AvailablePointDistributions);
        }

        /// <summary>
        /// Series-side dimensions become series, while category-side dimensions are given scatter
        /// roles. The resolved seriesDimension becomes the point label. X, Y, size and group then
        /// each take the next unclaimed category-side dimension unless already set. Categories are
        /// listed straight from the data, all marked visible, and Original's category structure is
        /// kept unchanged.
        /// </summary>
        private static Snapshot CreateScatter(ChartStructure original, PipelineData data,
            ImmutableArray<DataDimensionDefinition> categoryDimensions,
            ImmutableArray<DataDimensionDefinition> seriesDimensions,
            Func<DataDimensionKey, DataDimensionKey, ContentCell> getCellData, ScatterPlotDefinition scatterPlotDefinition)
        {

            // No rows or no columns gives an empty plot definition, freshly generated dimension
            // keys and empty visibility. The derived structure is ChartCategoryStructure.Empty, so
            // Bake on this snapshot writes empty categories into Original.
            if (seriesDimensions.Length == 0 ||
                categoryDimensions.Length == 0)
            {
                return new Snapshot(
                    original,
                    data,
                    ChartCategoryStructure.Empty,
                    ChartCategoryStructureResult.Empty,
                    EmptyPlotDefinition.Create(PlotDefinitionKey.CreateUnique()),
                    original.SeriesDirection,
                    DataDimensionKey.CreateUnique(),
                    DataDimensionKey.CreateUnique(),
                    DataDimensionVisibility.Empty(original),
                    DataDimensionVisibility.Empty(original));
            }

            var seriesDataDimensionVisibility = GetDataDimensionVisibility(original, seriesDimensions);
            var categoriesDataDimensionVisibility = GetDataDimensionVisibility(original, categoryDimensions);

            var chartSeries = original.Series.Select(x => x.DataKey);
            // The category label dimension is chosen among the series-side dimensions, skipping
            // data keys already bound to a stored series.
            var categoryDimension = ResolveDimension(seriesDimensions, original.CategoryDimension, chartSeries);

            // Nothing is excluded here, so in automatic mode the label dimension is the first
            // category-side dimension whenever there are at least two.
            var seriesDimension = ResolveDimension(categoryDimensions, original.SeriesDimension, Array.Empty<DataDimensionKey>());

            // Keys claimed for a role; MapSpecialDataKey skips them when filling the next role.
            // Example: with an automatic label and category-side dimensions A, B, C, D, E, the
            // label is A, X is B, Y is C, size is D and group is E.
            var specialSeriesKeys = seriesDimension.HasValue
                ? ImmutableHashSet.Create(seriesDimension.Value)
                : ImmutableHashSet<DataDimensionKey>.Empty;

            scatterPlotDefinition = scatterPlotDefinition.WithPointLabelDimension(seriesDimension);

            (scatterPlotDefinition, specialSeriesKeys) = MapSpecialDataKey(
                scatterPlotDefinition, scatterPlotDefinition.PointXDimension, categoryDimensions, specialSeriesKeys, (x, k) => x.WithPointXDimension(k));

            (scatterPlotDefinition, specialSeriesKeys) = MapSpecialDataKey(
                scatterPlotDefinition, scatterPlotDefinition.PointYDimension, categoryDimensions, specialSeriesKeys, (x, k) => x.WithPointYDimension(k));

            (scatterPlotDefinition, specialSeriesKeys) = MapSpecialDataKey(
                scatterPlotDefinition, scatterPlotDefinition.PointSizeDimension, categoryDimensions, specialSeriesKeys, (x, k) => x.WithPointSizeDimension(k));

            (scatterPlotDefinition, specialSeriesKeys) = MapSpecialDataKey(
                scatterPlotDefinition, scatterPlotDefinition.PointGroupDimension, categoryDimensions, specialSeriesKeys, (x, k) => x.WithPointGroupDimension(k));

            // generate series structure
            var newDataPlotDefinition = GenerateScatterSeries(original, scatterPlotDefinition, seriesDimensions, categoryDimension, seriesDataDimensionVisibility, getCellData);

            // Each category-side dimension becomes a category with a structure key derived
            // deterministically from its data key, so exclusions stored on Original match again on
            // the next resolution. Only the label dimension and excluded keys are removed; the X,
            // Y, size and group dimensions stay in the list.
            var categoryResult = ChartCategoryStructureResult.Create(categoryDimensions
                .Select(x => (DataKey: x.Key, StructureKey: GenerateDeterministicCategoryKey(x.Key)))
                .Where(x => x.DataKey != seriesDimension)
                .Where(x => !original.Categories.ExcludeCategories.Contains(x.StructureKey))
                .Select(x => new ChartCategoryDefinitionResult(x.StructureKey, x.DataKey, true))
                .ToImmutableList());

            // Original.Categories serves as the derived structure, so category edits on a scatter
            // snapshot start from the stored structure, not from the data.
            return new Snapshot(
                original,
                data,
                original.Categories,
                categoryResult,
                newDataPlotDefinition,
                original.SeriesDirection,
                categoryDimension,
                seriesDimension,
                seriesDataDimensionVisibility,
                categoriesDataDimensionVisibility);
        }

        /// <summary>
        /// Creates one series per series-side dimension, except the category label dimension and
        /// excluded keys. A stored definition with the same deterministic key is reused; otherwise
        /// a new one is created on the first value axis. Each series carries its group text, and
        /// the list follows stored series order with new series at the end.
        /// </summary>
        private static ScatterPlotDefinition GenerateScatterSeries(
            ChartStructure original,
            ScatterPlotDefinition scatterPlotDefinition,
            ImmutableArray<DataDimensionDefinition> seriesDimensions,
            DataDimensionKey? categoryDimension,
            DataDimensionVisibility seriesDataDimensionVisibility,
            Func<DataDimensionKey, DataDimensionKey, ContentCell> getCellData)
        {
            var groupDimension = scatterPlotDefinition.PointGroupDimension;

            var valueAxisKey = scatterPlotDefinition.ValueAxisSettings[0].Key;
            var seriesMap = ToSeriesDefinitionsMap(original.Series, seriesDataDimensionVisibility);

            // Position of each stored series by data key; if two stored series share a data key,
            // the later index wins.
            var dataKeyOrderMap = new Dictionary<DataDimensionKey, int>();

            for (var index = 0; index < original.Series.Length; index++)
            {
                var chartSeries = original.Series[index];
                dataKeyOrderMap[chartSeries.DataKey] = index;
            }

            // Scan carries the previous group name along in data order. A series with an empty
            // group cell inherits the group of the series before it, and the first one falls back
            // to "Other". Example: group cells X, empty, Y, empty give X, X, Y, Y; with no group
            // dimension every series gets "Other". Sorting by stored position happens only
            // afterwards, and OrderBy is stable, so new series keep data order at the end.
            var series = seriesDimensions
                .Select(x => (DataDimension: x, SeriesKey: GenerateDeterministicSeriesKey(x.Key)))
                .Where(x => x.DataDimension.Key != categoryDimension)
                .Where(x => !original.ExcludeSeries.Contains(x.SeriesKey))
                .Scan(
                    (Other: Text.FromString("Other"), SeriesDefinition: (SeriesDefinition?)null),
                    (a, d) =>
                    {
                        var group = groupDimension.HasValue
                            ? getCellData(groupDimension.Value, d.DataDimension.Key).Content
                            : Text.Empty;

                        group = group.IsEmpty ? a.Other : group;

                        var settings = new PreScatterPlotSeriesSettings(group);

                        if (seriesMap.TryGetValue(d.SeriesKey, out var existing))
                        {
                            return (Other: group, SeriesDefinition: existing.WithSettings(settings));
                        }

                        return (Other: group, SeriesDefinition: SeriesDefinition.Create(d.SeriesKey, valueAxisKey, d.DataDimension.Key, settings));
                    })
                .Select(x => x.SeriesDefinition!)
                .OrderBy(x => dataKeyOrderMap.TryGetValue(x.DataKey, out var o) ? o : int.MaxValue)
                .ToImmutableArray();

            // The series mode is set to Manual, so this plot definition cannot be passed back into
            // a ChartStructure, whose constructor requires Automatic.
            var updatedSeriesStructure = SeriesStructure.Empty
                .WithDirection(original.SeriesDirection)
                .WithItems(series)
                .WithMode(SettingMode.Manual)
                .WithCategoryDimension(categoryDimension);

            return (ScatterPlotDefinition)scatterPlotDefinition
                .WithSeries(updatedSeriesStructure);
        }

        private static Snapshot CreateSnapshot(ChartStructure chartStructure, PipelineData data,
            ImmutableArray<DataDimensionDefinition> categoryDimensions,
            ImmutableArray<DataDimensionDefinition> seriesDimensions,
            Func<DataDimensionKey, DataDimensionKey, ContentCell> getCellData)
        {
            if (chartStructure.PlotDefinition is ScatterPlotDefinition scatterPlotDefinition)
            {
                return CreateScatter(chartStructure, data, categoryDimensions, seriesDimensions, getCellData, scatterPlotDefinition);
            }

            return CreateStandard(chartStructure, data, categoryDimensions, seriesDimensions, getCellData);
        }

        /// <summary>
        /// Resolves the category label and series name dimensions, then generates series before
        /// categories so the categories see the updated plot definition. It then resolves category
        /// visibility and finally reruns automatic category axis detection on the visible
        /// categories.
        /// </summary>
        private static Snapshot CreateStandard(ChartStructure original, PipelineData data,
            ImmutableArray<DataDimensionDefinition> categoryDimensions,
            ImmutableArray<DataDimensionDefinition> seriesDimensions,
            Func<DataDimensionKey, DataDimensionKey, ContentCell> getCellData)
        {
            // No rows or no columns keeps Original's categories as the derived structure but
            // returns an empty plot definition and an empty category result.
            if (seriesDimensions.Length == 0 ||
                categoryDimensions.Length == 0)
            {
                return new Snapshot(
                    original,
                    data,
                    original.Categories,
                    ChartCategoryStructureResult.Empty,
                    EmptyPlotDefinition.Create(PlotDefinitionKey.CreateUnique()),
                    original.SeriesDirection,
                    DataDimensionKey.CreateUnique(),
                    DataDimensionKey.CreateUnique(),
                    DataDimensionVisibility.Empty(original),
                    DataDimensionVisibility.Empty(original));
            }

            var chartSeries = original.Series.Select(x => x.DataKey);
            // The category label dimension comes from the series side, avoiding data keys already
            // bound to stored series.
            var categoryDimension = ResolveDimension(seriesDimensions, original.CategoryDimension, chartSeries);

            var chartCategories = original.Categories.Categories.Select(x => x.DataKey);
            // The series name dimension comes from the category side, avoiding data keys of stored
            // categories, and is reserved so it is not generated as an ordinary category.
            var seriesDimension = ResolveDimension(categoryDimensions, original.SeriesDimension, chartCategories);
            var specialCategoryKeys = seriesDimension.HasValue
                ? ImmutableHashSet.Create(seriesDimension.Value)
                : ImmutableHashSet<DataDimensionKey>.Empty;

            var dataDimensionVisibility = GetDataDimensionVisibility(original, seriesDimensions);
            var categoriesDataDimensionVisibility = GetDataDimensionVisibility(original, categoryDimensions);

            // generate series structure

            var newDataPlotDefinition = GenerateStandardSeries(original, original.PlotDefinition, seriesDimensions, categoryDimensions, categoryDimension, seriesDimension, dataDimensionVisibility, getCellData);

            // generate categories

            var updatedCategoryStructure = GenerateStandardCategories(original, newDataPlotDefinition, seriesDimensions, categoryDimensions, categoryDimension, specialCategoryKeys, categoriesDataDimensionVisibility, getCellData);

            // A category's own IsVisible wins; when it is null, the data dimension's visibility
            // decides.
            var categoryResult = updatedCategoryStructure.Categories
                .Select(x => new ChartCategoryDefinitionResult(x.StructureKey, x.DataKey, x.IsVisible ?? categoriesDataDimensionVisibility.IsVisible(x.DataKey)))
                .ToImmutableList()
                .Pipe(ChartCategoryStructureResult.Create);

            if (newDataPlotDefinition is IPlotDefinitionWithCategoryAxis plotDefinitionWithCategoryAxis)
            {
                // A date axis is turned back into automatic settings so the choice is made again
                // for the current data; labels that are no longer dates can then yield a value or
                // text axis. Other explicit axis types are left as they are.
                if (plotDefinitionWithCategoryAxis.CategoryAxis is DateCategoryAxisSettings dateCategoryAxisSettings)
                {
                    newDataPlotDefinition = plotDefinitionWithCategoryAxis.WithCategoryAxis(dateCategoryAxisSettings.ToAutomaticCategoryAxisSettings());
                }

                if (newDataPlotDefinition is IPlotDefinitionWithCategoryAxis { CategoryAxis: AutomaticCategoryAxisSettings automaticCategoryAxisSettings })
                {
                    // Detection sees only visible categories, and the StackedSupportsDateAxis
                    // version flag decides which plot types may take a date axis.
                    newDataPlotDefinition = plotDefinitionWithCategoryAxis.WithCategoryAxis(AutoConfigureCategoryAxis(plotDefinitionWithCategoryAxis, automaticCategoryAxisSettings, categoryDimension, categoryResult.VisibleCategories(), getCellData, original.Version.IsEnabled(ObjectVersionFlag.StackedSupportsDateAxis)));
                }
            }

            return new Snapshot(
                original,
                data,
                updatedCategoryStructure,
                categoryResult,
                newDataPlotDefinition,
                original.SeriesDirection,
                categoryDimension,
                seriesDimension,
                dataDimensionVisibility,
                categoriesDataDimensionVisibility);
        }

        /// <summary>
        /// Derives categories from the category-side dimensions, reserving the series name
        /// dimension and using deterministic structure keys. Excluded categories are removed last,
        /// so an exclusion always overrides derivation.
        /// </summary>
        private static ChartCategoryStructure GenerateStandardCategories(ChartStructure chartStructure, IPlotDefinition plotDefinition,
            ImmutableArray<DataDimensionDefinition> seriesDimensions, ImmutableArray<DataDimensionDefinition> categoryDimensions,
            DataDimensionKey? categoryDimension, ImmutableHashSet<DataDimensionKey> specialCategoryKeys, DataDimensionVisibility categoriesDataDimensionVisibility, Func<DataDimensionKey, DataDimensionKey, ContentCell> getCellData)
        {
            var derivedCategoryStructure = chartStructure.Categories.GenerateDerivedCategories(categoryDimensions, specialCategoryKeys, plotDefinition, categoryDimension, seriesDimensions, GenerateDeterministicCategoryKey, getCellData);

            if (plotDefinition is ISingleCategoryPlotDefinition)
            {
                var toHide = derivedCategoryStructure.Categories
                    .Where(x => !(x.IsVisible ?? categoriesDataDimensionVisibility.IsVisible(x.DataKey)))
                    .Skip(1)
                    .Select(x => x.StructureKey)
                    .ToImmutableArray();

                derivedCategoryStructure = derivedCategoryStructure.Hide(toHide, categoriesDataDimensionVisibility);
            }

            derivedCategoryStructure = TrimExclude(derivedCategoryStructure, chartStructure.Categories.ExcludeCategories);

            return derivedCategoryStructure;
        }

        /// <summary>
        /// Starts from the stored series with visibility resolved from the data and reserves the
        /// category label dimension. Mekko plots also reserve a category size dimension. Dumbbell
        /// plots take their max and min dimensions from the second and third series-side
        /// dimensions.
        /// </summary>
        private static IPlotDefinition GenerateStandardSeries(ChartStructure chartStructure,
            IPlotDefinition plotDefinition,
            ImmutableArray<DataDimensionDefinition> seriesDimensions,
            ImmutableArray<DataDimensionDefinition> categoryDimensions,
            DataDimensionKey? categoryDimension, DataDimensionKey? seriesDimension, DataDimensionVisibility dataDimensionVisibility,
            Func<DataDimensionKey, DataDimensionKey, ContentCell> getCellData)
        {
            var newDataPlotDefinition = plotDefinition;
            var specialSeriesKeys = categoryDimension.HasValue
                ? ImmutableHashSet.Create(categoryDimension.Value)
                : ImmutableHashSet<DataDimensionKey>.Empty;

            if (newDataPlotDefinition is IMekkoPlotDefinition mekko && categoryDimension.HasValue)
            {
                // Uses the stored size dimension if there is one, otherwise the first series-side
                // dimension that is not reserved; if none is left, it falls back to the label
                // dimension itself. Example: dimensions L, A, B with label L give A.
                var csize = mekko.CategorySizeDimension ??
                            seriesDimensions
                                .Select(x => x.Key)
                                .Where(x => !specialSeriesKeys.Contains(x))
                                .DefaultIfEmpty(categoryDimension.Value)
                                .First();

                mekko = mekko.CategorySizeDimension is null ?
                    mekko.WithCategorySizeDimension(csize) : mekko;

                specialSeriesKeys = specialSeriesKeys.Add(csize);
                newDataPlotDefinition = mekko;
            }

            // Starts from the stored series and lets GenerateDerived add the rest. Generated
            // series are named from the series name dimension's cell for that series, or empty
            // text when there is none. Sorting comes from the incoming plot definition.
            var updatedSeriesStructure = SeriesStructure.Empty
                .WithDirection(chartStructure.SeriesDirection)
                .WithItems(ToSeriesDefinitions(chartStructure.Series, dataDimensionVisibility))
                .WithMode(SettingMode.Manual)
                .WithCategoryDimension(categoryDimension)
                .WithSortingDefinition(plotDefinition.Series.SortingDefinition)
                .GenerateDerived(seriesDimensions, categoryDimensions, dataDimensionVisibility, specialSeriesKeys, newDataPlotDefinition.ValueAxisSettings,
                    dk => seriesDimension is null ? ModableValue<Text>.Automatic(Text.Empty) : ModableValue<Text>.Automatic(getCellData(seriesDimension.Value, dk).Content), GenerateDeterministicSeriesKey, getCellData);

            // Exclusions are removed after derivation, so a series listed in ExcludeSeries is
            // dropped even when the data would generate it.
            updatedSeriesStructure = TrimExclude(updatedSeriesStructure, chartStructure.ExcludeSeries);

            if (newDataPlotDefinition is DumbbellPlotDefinition dumbbell)
            {
                // Max uses the second series-side dimension, and only if a series for it survived
                // trimming and is visible. Example: dimensions D0, D1, D2 set max to D1's series
                // and min to D2's.
                var maxSeries = seriesDimensions.Skip(1).Select(x => x.Key).Cast<DataDimensionKey?>().FirstOrDefault()
                    .Pipe(x => x is null ? null : updatedSeriesStructure.Items.FirstOrDefault(s => s.DataKey == x.Value))?
                    .Pipe(x => x.IsVisible ? x : null);

                if (maxSeries is not null)
                {
                    dumbbell = dumbbell.WithMaxDimension(maxSeries.Key);
                }

                // Min follows the same rule with the third dimension; either setting stays
                // unchanged when its series is missing or hidden.
                var minSeries = seriesDimensions.Skip(2).Select(x => x.Key).Cast<DataDimensionKey?>()
                        .FirstOrDefault()
                        .Pipe(x => x is null ? null : updatedSeriesStructure.Items.FirstOrDefault(s => s.DataKey == x.Value))?
                        .Pipe(x => x.IsVisible ? x : null);

                if (minSeries is not null)
                {
                    dumbbell = dumbbell.WithMinDimension(minSeries.Key);
                }

                newDataPlotDefinition = dumbbell;
            }

            return newDataPlotDefinition.WithSeries(updatedSeriesStructure);
        }

        /// <summary>
        /// With the VisibilityFromData version flag, each dimension's own IsVisible is recorded;
        /// without it the map is empty, so every lookup falls to DataDimensionVisibility's handling
        /// of unknown keys.
        /// </summary>
        private static DataDimensionVisibility GetDataDimensionVisibility(ChartStructure chartStructure,
            ImmutableArray<DataDimensionDefinition> dimensions)
        {
            if (chartStructure.Version.IsEnabled(ObjectVersionFlag.VisibilityFromData))
            {
                return dimensions
                    .Select(x => new KeyValuePair<DataDimensionKey, bool>(x.Key, x.IsVisible))
                    .Pipe(x => ImmutableDictionary.CreateRange(x))
                    .Pipe(x => new DataDimensionVisibility(chartStructure, x));
            }

            return new DataDimensionVisibility(chartStructure, ImmutableDictionary.CreateRangeWithOverwrite<DataDimensionKey, bool>([]));
        }

        /// <summary>
        /// Scan tracks the last accepted number, starting below every value. Each cell must hold a
        /// single number run greater than the previous one; otherwise positive infinity is
        /// produced, and it persists because nothing is greater. Example: 1, 3, 7 gives 1, 3, 7 and
        /// passes; 1, 3, 3 gives 1, 3, infinity and fails.
        /// </summary>
        private static bool IsAllStrictlyIncreasingNumbers(IEnumerable<Text> sequence) =>
            sequence.Scan(double.NegativeInfinity, (a, x) => x.IsSingleInline(out NumberRun? run) && run.Number.Value > a ? run.Number.Value : double.PositiveInfinity).All(x => !double.IsInfinity(x));

        private static bool IsInferredDateCell(Text cell) =>
            cell.IsSingleInline(out IInline? inline) && inline is NumberRun run && (CalculationModule.InferDate(run) is DateTime);

        private static bool IsTrueDateCell(Text cell) =>
            cell.IsSingleInline(out IInline? inline) && inline is DateTimeRun;

        /// <summary>
        /// When the key is null, the first dimension not yet claimed is taken and stored through
        /// the setter. Either way a present key joins the claimed set, so an explicitly set role
        /// also blocks later automatic picks.
        /// </summary>
        private static (T PlotDefinition, ImmutableHashSet<DataDimensionKey> SpecialKeys) MapSpecialDataKey<T>(T pd,
            DataDimensionKey? key,
            ImmutableArray<DataDimensionDefinition> dimensions,
            ImmutableHashSet<DataDimensionKey> specialKeys,
            Func<T, DataDimensionKey?, T> set) where T : IPlotDefinition
        {
            if (key is null)
            {
                key = dimensions
                    .Select(x => x.Key)
                    .Where(x => !specialKeys.Contains(x)).FirstOrDefault();

                pd = set(pd, key);
            }

            if (key is not null)
            {
                specialKeys = specialKeys.Add(key.Value);
            }

            return (pd, specialKeys);
        }

        /// <summary>
        /// Manual mode returns the stored key without checking it against the data. Automatic mode
        /// needs at least two dimensions and picks the first whose key is not in the given list, or
        /// null if there is none. Example: dimensions A, B, C with A and B in use give C; a single
        /// dimension A gives null even when unused.
        /// </summary>
        private static DataDimensionKey? ResolveDimension(ImmutableArray<DataDimensionDefinition> dimensions,
            ModableValue<DataDimensionKey> modableValue,
            IEnumerable<DataDimensionKey> chartStructureDimensionKeys)
        {
            if (modableValue.Mode == SettingMode.Automatic)
            {
                if (dimensions.Length > 1)
                {
                    var candidate = dimensions.FirstOrDefault(x => !chartStructureDimensionKeys.Contains(x.Key));

                    if (candidate is not null)
                    {
                        return candidate.Key;
                    }
                }

                return null;
            }

            return modableValue.Value;
        }

        /// <summary>
        /// With StackedSupportsDateAxis, only the listed line, stacked and combined bar plot types
        /// qualify, regardless of continuity, and every other type is refused. Without the flag,
        /// continuity alone decides.
        /// </summary>
        private static bool SupportsDateAxis(IPlotDefinition plotDefinition, bool isContinuous, bool stackedSupportsDateAxis)
        {
            if (stackedSupportsDateAxis)
            {
                return plotDefinition is LinePlotDefinition or StackedAreaPlotDefinition or Stacked100AreaPlotDefinition or StackedBarWithLinePlotDefinition or Stacked100ColumnPlotDefinition or Stacked100BarPlotDefinition or ClusteredBarWithLinePlotDefinition;
            }

            return isContinuous;
        }

        private static ImmutableDictionary<SeriesKey, SeriesDefinition> ToSeriesDefinitionsMap(ImmutableArray<ChartSeriesDefinition> chartSeriesDefinitions, DataDimensionVisibility dataDimensionVisibility)
        {
            var seriesDefinitionsMap = ImmutableDictionary.CreateBuilder<SeriesKey, SeriesDefinition>();

            foreach (var chartSeriesDefinition in chartSeriesDefinitions)
            {
                var isParentVisible = dataDimensionVisibility.IsVisible(chartSeriesDefinition.DataKey);
                var resolvedIsVisible = chartSeriesDefinition.ResolveIsVisible(isParentVisible);

                var definition = SeriesDefinition.Create(
                    chartSeriesDefinition.Key,
                    chartSeriesDefinition.ValueAxisKey,
                    chartSeriesDefinition.SeriesName,
                    chartSeriesDefinition.DataKey,
                    resolvedIsVisible,
                    chartSeriesDefinition.ColorPointer,
                    chartSeriesDefinition.Settings);

                seriesDefinitionsMap.Add(chartSeriesDefinition.Key, definition);
            }

            return seriesDefinitionsMap.ToImmutable();
        }

        /// <summary>
        /// Rebuilds stored series as SeriesDefinitions, passing each one's data dimension
        /// visibility to ResolveIsVisible as the parent value.
        /// </summary>
        private static ImmutableArray<SeriesDefinition> ToSeriesDefinitions(ImmutableArray<ChartSeriesDefinition> chartSeriesDefinitions, DataDimensionVisibility dataDimensionVisibility)
        {
            var seriesDefinitionsBuilder = ImmutableArray.CreateBuilder<SeriesDefinition>(chartSeriesDefinitions.Length);

            foreach (var chartSeriesDefinition in chartSeriesDefinitions)
            {
                var isParentVisible = dataDimensionVisibility.IsVisible(chartSeriesDefinition.DataKey);
                var resolvedIsVisible = chartSeriesDefinition.ResolveIsVisible(isParentVisible);

                var definition = SeriesDefinition.Create(
                    chartSeriesDefinition.Key,
                    chartSeriesDefinition.ValueAxisKey,
                    chartSeriesDefinition.SeriesName,
                    chartSeriesDefinition.DataKey,
                    resolvedIsVisible,
                    chartSeriesDefinition.ColorPointer,
                    chartSeriesDefinition.Settings);

                seriesDefinitionsBuilder.Add(definition);
            }

            return seriesDefinitionsBuilder.MoveToImmutable();
        }

        /// <summary>
        /// Returns the same instance when nothing is excluded; otherwise keeps the items whose
        /// series key is not excluded, in order.
        /// </summary>
        private static SeriesStructure
            TrimExclude(SeriesStructure series, ImmutableHashSet<SeriesKey> exclude)
        {
            if (exclude.IsEmpty)
                return series;

            return series.Items
                .Where(s => !exclude.Contains(s.Key))
                .ToImmutableArray()
                .Pipe(series.WithItems);
        }

        private static ChartCategoryStructure TrimExclude(ChartCategoryStructure categories, ImmutableHashSet<StructureDimensionKey> exclude)
        {
            if (exclude.IsEmpty)
                return categories;

            return categories.Categories
                .Where(s => !exclude.Contains(s.StructureKey))
                .ToImmutableArray()
                .Pipe(categories.WithCategories);
        }

        /// <summary>
        /// Stores IsVisible only when it differs from what the data dimension reports, otherwise
        /// null so the series follows the data. Example: data visible and series hidden stores
        /// false; both visible stores null.
        /// </summary>
        public ChartSeriesDefinition Bake(SeriesDefinition seriesDefinition)
        {
            var toHide = _seriesDataDimensionVisibility.IsVisible(seriesDefinition.DataKey) != seriesDefinition.IsVisible ? seriesDefinition.IsVisible : (bool?)null;
            return seriesDefinition.Bake() with { IsVisible = toHide };
        }

        /// <summary>
        /// Writes the generated series and derived categories back into Original; the plot
        /// definition stays Original's automatic one.
        /// </summary>
        public ChartStructure Bake()
        {
            return Original
                .WithSeries(BakeSeries())
                .WithCategories(_derivedStructure);
        }

        /// <summary>
        /// Puts the key from data.Columns first in both directions, matching the accessor built in
        /// CreateSnapshot.
        /// </summary>
        public ContentCell DataDimensionKeysToCell(DataDimensionKey categoryKey, DataDimensionKey seriesKey)
        {
            var key = SeriesDirection switch
            {
                DimensionDirection.Row => new CellDataKey(categoryKey, seriesKey),
                _ => new CellDataKey(seriesKey, categoryKey)
            };

            return Data.GetCell(key);
        }

        public bool HasSerieExclude(SeriesKey seriesKey)
        {
            return Original.ExcludeSeries.Contains(seriesKey);
        }

        public bool HasCategoryExclude(StructureDimensionKey key)
        {
            return _derivedStructure.ExcludeCategories.Contains(key);
        }

        /// <summary>
        /// Clears both exclusion sets; the derived category structure replaces Original's
        /// categories as well.
        /// </summary>
        public ChartStructure ClearExcludes()
        {
            return Original.WithExcludeSeries([])
                .WithCategories(_derivedStructure
                    .WithExcludeCategories([]));
        }

        /// <summary>
        /// Deletes every derived category and all stored series; ExcludeSeries is not changed.
        /// </summary>
        public ChartStructure DeleteAll()
        {
            var ids = _derivedStructure
                .Categories.Select(x => x.StructureKey)
                .ToImmutableHashSet();

            return Original
                .WithCategories(_derivedStructure.Delete(ids))
                .WithSeries([]);
        }

        public ChartStructure DeleteCategories(ImmutableHashSet<StructureDimensionKey> toDelete,
            ImmutableHashSet<StructureDimensionKey>? toExclude = null)
        {
            return _derivedStructure
                .Delete(toDelete, toExclude)
                .Pipe(Original.WithCategories);
        }

        /// <summary>
        /// Keeps the remaining generated series, baked relative to data visibility. Unless a
        /// separate exclude set is given, the deleted keys join ExcludeSeries, so TrimExclude drops
        /// them from later snapshots.
        /// </summary>
        public ChartStructure DeleteSeries(ImmutableHashSet<SeriesKey> toDelete,
            ImmutableHashSet<SeriesKey>? toExclude = null)
        {
            var newSeries = PlotDefinition.Series.Items
                .Where(x => !toDelete.Contains(x.Key))
                .Select(Bake)
                .ToImmutableArray();

            toExclude ??= toDelete;

            return newSeries
                .Pipe(Original.WithSeries)
                .Pipe(x => x.WithExcludeSeries(x.ExcludeSeries.Union(toExclude)));
        }

        public ChartStructure AddCategories(ImmutableArray<DataDimensionKey> keys)
        {
            return _derivedStructure.Add(keys).Pipe(Original.WithCategories);
        }

        public ChartStructure AddCategories(ImmutableArray<DataDimensionKey> insertionPoints, bool isAfter, ImmutableArray<DataDimensionKey> keys)
        {
            return _derivedStructure.Add(insertionPoints, isAfter, keys).Pipe(Original.WithCategories);
        }

        /// <summary>
        /// Appends one series per data key, with a deterministic key and the first value axis. A
        /// key that is already present throws unless it is in ExcludeSeries, in which case it is
        /// appended without the check. First throws if the plot has no value axis.
        /// </summary>
        public ChartStructure AddSeries(ImmutableArray<DataDimensionKey> keys)
        {
            var plotDefinitionSeries = PlotDefinition.Series.Items;

            var all = plotDefinitionSeries
                .Select(c => c.Key)
                .ToHashSet();

            var seriesDefinitionsBuilder = ImmutableArray.CreateBuilder<ChartSeriesDefinition>(plotDefinitionSeries.Length + keys.Length);
            seriesDefinitionsBuilder.AddRange(plotDefinitionSeries.Select(x => x.Bake()));

            var defaultValueAxisKey = PlotDefinition.ValueAxisSettings.First().Key;
            foreach (var key in keys)
            {
                var seriesKey = Structure.GenerateDeterministicSeriesKey(key);

                if (!Original.ExcludeSeries.Contains(seriesKey))
                {
                    if (!all.Add(seriesKey))
                    {
                        throw new ArgumentException($"Cannot add series: a series with Key '{seriesKey}' already exists.", nameof(keys));
                    }
                }

                seriesDefinitionsBuilder.Add(ChartSeriesDefinition.Create(seriesKey, defaultValueAxisKey, key));
            }

            return Original.WithSeries(seriesDefinitionsBuilder.MoveToImmutable());
        }

        /// <summary>
        /// Inserts keys[i] next to the series whose data key is insertionPoints[i], so
        /// insertionPoints must be at least as long as keys. A key whose insertion point is not
        /// found is skipped silently. Later lookups see earlier insertions.
        /// </summary>
        public ChartStructure AddSeries(ImmutableArray<DataDimensionKey> insertionPoints, bool isAfter, ImmutableArray<DataDimensionKey> keys)
        {
            var plotDefinitionSeries = PlotDefinition.Series.Items;

            var all = plotDefinitionSeries
                .Select(c => c.Key)
                .ToHashSet();

            var seriesDefinitionsBuilder = ImmutableArray.CreateBuilder<ChartSeriesDefinition>(plotDefinitionSeries.Length + keys.Length);
            seriesDefinitionsBuilder.AddRange(plotDefinitionSeries.Select(x => x.Bake()));

            var defaultValueAxisKey = PlotDefinition.ValueAxisSettings.First().Key;
            for (var i = 0; i < keys.Length; i++)
            {
                var idx = seriesDefinitionsBuilder.IndexOf(x => x.DataKey, insertionPoints[i]);

                if (idx != -1)
                {
                    if (isAfter)
                    {
                        idx++;
                    }

                    var seriesKey = Structure.GenerateDeterministicSeriesKey(keys[i]);

                    if (!Original.ExcludeSeries.Contains(seriesKey))
                    {
                        if (!all.Add(seriesKey))
                        {
                            throw new ArgumentException($"Cannot add series: a series with Key '{seriesKey}' already exists.", nameof(keys));
                        }
                    }

                    var seriesDefinition = ChartSeriesDefinition.Create(seriesKey, defaultValueAxisKey, keys[i]);

                    seriesDefinitionsBuilder.Insert(idx, seriesDefinition);
                }
            }

            // ToImmutable is used instead of MoveToImmutable because skipped keys can leave the
            // count below capacity.
            return seriesDefinitionsBuilder.ToImmutable().Pipe(Original.WithSeries);
        }

        public ChartStructure HideCategories(ImmutableArray<StructureDimensionKey> keys)
        {
            return _derivedStructure.Hide(keys, _categoriesDataDimensionVisibility).Pipe(Original.WithCategories);
        }

        /// <summary>
        /// A targeted series stores false only when the data would show it, otherwise null because
        /// the data already hides it. All other series are baked relative to data visibility.
        /// </summary>
        public ChartStructure HideSeries(ImmutableArray<SeriesKey> keys)
        {
            return PlotDefinition
                .Series
                .Items
                .Select(series =>
                {
                    if (keys.Contains(series.Key))
                    {
                        var toHide = _seriesDataDimensionVisibility.IsVisible(series.DataKey) ?
                            false : (bool?)null;

                        return
                            series.Bake() with
                            {
                                IsVisible = toHide
                            };
                    }

                    return Bake(series);
                })
                .ToImmutableArray()
                .Pipe(Original.WithSeries);
        }

        public ChartStructure HideSeries(SeriesKey key)
        {
            return HideSeries([key]);
        }

        public ChartStructure UnhideCategories(ImmutableArray<StructureDimensionKey> keys)
        {
            return _derivedStructure.Unhide(keys, _categoriesDataDimensionVisibility).Pipe(Original.WithCategories);
        }

        public ChartStructure UnhideSeries(ImmutableArray<SeriesKey> keys)
        {
            // When every resolved category is hidden, or there are none since All is true on
            // empty, all derived categories are unhidden before the series are updated.
            var categoriesAreHidden = Categories.Categories.All(x => x is { IsVisible: false });

            ChartStructure updatedChartStructure = Original;

            if (categoriesAreHidden)
            {
                var categoryDataDimensionKeys = _derivedStructure.Categories
                    .Select(x => x.StructureKey)
                    .ToImmutableArray();

                updatedChartStructure = _derivedStructure.Unhide(categoryDataDimensionKeys, _categoriesDataDimensionVisibility).Pipe(updatedChartStructure.WithCategories);
            }

            return PlotDefinition
                .Series
                .Items
                .Select(series =>
                {
                    if (keys.Contains(series.Key))
                    {
                        // Mirrors HideSeries: stores true only when the data hides the series,
                        // otherwise null.
                        var toHide = !_seriesDataDimensionVisibility.IsVisible(series.DataKey) ?
                            true : (bool?)null;

                        return
                            series.Bake() with
                            {
                                IsVisible = toHide
                            };
                    }

                    return Bake(series);
                })
                .ToImmutableArray()
                .Pipe(updatedChartStructure.WithSeries);
        }

        /// <summary>
        /// Rewrites the data keys of stored categories and series through keyMap, leaving unmapped
        /// or unchanged keys as they are. Structure and series keys are not regenerated, and both
        /// exclusion sets are cleared. It reads Original, not the derived structure.
        /// </summary>
        public ChartStructure RemapKeys(KeyMap keyMap)
        {
            var categoriesBuilder = ImmutableArray.CreateBuilder<ChartCategoryDefinition>();

            foreach (var category in Original.Categories.Categories)
            {
                var newKey = keyMap.GetValue<DataDimensionKey>(category.DataKey);

                if (newKey is not null && newKey.Value != category.DataKey)
                {
                    categoriesBuilder.Add(category.WithDataKey(newKey.Value));
                }
                else
                {
                    categoriesBuilder.Add(category);
                }
            }

            var updatedCategoryStructure = Original.Categories
                .WithCategories(categoriesBuilder.ToImmutable())
                .WithExcludeCategories([]);

            var seriesBuilder = ImmutableArray.CreateBuilder<ChartSeriesDefinition>();

            foreach (var series in Original.Series)
            {
                var newKey = keyMap.GetValue<DataDimensionKey>(series.DataKey);

                if (newKey is not null && newKey.Value != series.DataKey)
                {
                    seriesBuilder.Add(series with { DataKey = newKey.Value });
                }
                else
                {
                    seriesBuilder.Add(series);
                }
            }

            return Original
                .WithCategories(updatedCategoryStructure)
                .WithSeries(seriesBuilder.ToImmutable())
                .WithExcludeSeries([]);
        }
    }
}
