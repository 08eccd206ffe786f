/*
 * Holds the persisted chart structure as an immutable record. It stores an automatic-mode plot
 * definition, how the category label and series name dimensions are chosen, the stored categories
 * and series, excluded series, the series direction, and a version whose flags change how
 * snapshots resolve. Every With method rebuilds the record through the private constructor, which
 * enforces automatic series mode, and GetSnapshot resolves it against data through the nested
 * Snapshot. Deterministic key helpers give resolved items stable identities, and the serializer
 * moves old member ids into the current ones during migration.
 */
using System;
using System.Buffers;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Hashing;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.DocumentModel;

using static ChartStructure.Snapshot;

public sealed partial class ChartStructure : IDataEquatable<ChartStructure>
{
    /// <summary>
    /// New structures get only VisibilityFromData; StackedSupportsDateAxis comes only from
    /// migration or WithVersion.
    /// </summary>
    public static readonly ObjectVersion CurrentVersion = ObjectVersion.Create(ObjectVersionFlag.VisibilityFromData);
    /// <summary>
    /// Namespace GUID shared by the three deterministic key generators below.
    /// </summary>
    private static readonly Guid s_scrambleId = Guid.ParseExact("{5A3EB4BD-4E4B-432A-92F0-E9514B86C7B6}", "B");

    public static ChartStructure Create(IPlotDefinition plotDefinition, DimensionDirection seriesDirection = DimensionDirection.Row)
    {
        return new ChartStructure(plotDefinition,
            ModableValue<DataDimensionKey>.Automatic(),
            ModableValue<DataDimensionKey>.Automatic(),
            ChartCategoryStructure.Empty,
            ImmutableArray<ChartSeriesDefinition>.Empty,
            ImmutableHashSet<SeriesKey>.Empty,
            seriesDirection,
            CurrentVersion);
    }

    private ChartStructure(IPlotDefinition plotDefinition,
        ModableValue<DataDimensionKey> categoryDimension,
        ModableValue<DataDimensionKey> seriesDimension,
        ChartCategoryStructure categories,
        ImmutableArray<ChartSeriesDefinition> series,
        ImmutableHashSet<SeriesKey> excludeSeries,
        DimensionDirection seriesDirection,
        ObjectVersion version)
    {
        if (plotDefinition is null)
            throw new ArgumentNullException(nameof(plotDefinition));

        // Snapshots produce plot definitions in Manual series mode, so a resolved definition
        // passed back here throws; Create and every With method go through this check.
        if (plotDefinition.Series.Mode != SettingMode.Automatic)
            throw new ArgumentException($"{nameof(ChartStructure)} does not support {nameof(PlotDefinition)} with non-automatic series mode - you may have used a Result's PlotDefinition when you shouldn't.", nameof(plotDefinition));

        PlotDefinition = plotDefinition;
        CategoryDimension = categoryDimension ?? throw new ArgumentNullException(nameof(categoryDimension));
        SeriesDimension = seriesDimension ?? throw new ArgumentNullException(nameof(seriesDimension));
        Categories = categories;
        Series = series;
        ExcludeSeries = excludeSeries;
        SeriesDirection = seriesDirection;
        Version = version;
    }

    public ChartCategoryStructure Categories { get; }
    public ModableValue<DataDimensionKey> CategoryDimension { get; }
    public ImmutableHashSet<SeriesKey> ExcludeSeries { get; }
    public IPlotDefinition PlotDefinition { get; }
    public ModableValue<DataDimensionKey> SeriesDimension { get; }
    public DimensionDirection SeriesDirection { get; }
    public ImmutableArray<ChartSeriesDefinition> Series { get; }
    public ObjectVersion Version { get; }

    public ChartStructure EnforceAllowOverflow(bool allowOverflow)
    {
        var withUpdatedPlotDefinition = PlotDefinition.SetPlotDefinitionAllowOverflow(allowOverflow);
        return WithPlotDefinition(withUpdatedPlotDefinition);
    }

    /// <summary>
    /// Series order matters, excluded keys compare as sets, and the plot definition and dimension
    /// choices use IsDataEqual.
    /// </summary>
    public bool Equals(ChartStructure? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;

        return PlotDefinition.IsDataEqual(other.PlotDefinition) &&
               CategoryDimension.IsDataEqual(other.CategoryDimension) &&
               SeriesDimension.IsDataEqual(other.SeriesDimension) &&
               SeriesDirection.Equals(other.SeriesDirection) &&
               Series.SequenceEqual(other.Series) &&
               ExcludeSeries.SetEquals(other.ExcludeSeries) &&
               Categories.Equals(other.Categories) &&
               Version.Equals(other.Version);
    }

    public override bool Equals(object? obj) => obj is ChartStructure other && Equals(other);

    /// <summary>
    /// The hash depends only on the plot definition.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(PlotDefinition);

    /// <summary>
    /// Each call resolves the structure against the given data again; nothing is cached here.
    /// </summary>
    public Snapshot GetSnapshot(PipelineData data) => CreateSnapshot(this, data);

    public bool IsDataEqual(ChartStructure other) => Equals(other);

    public ChartStructure WithCategories(ChartCategoryStructure categories) =>
        new(PlotDefinition, CategoryDimension, SeriesDimension, categories, Series, ExcludeSeries, SeriesDirection, Version);

    public ChartStructure WithCategoryDimension(ModableValue<DataDimensionKey> categoryDimension) =>
        new(PlotDefinition, categoryDimension, SeriesDimension, Categories, Series, ExcludeSeries, SeriesDirection, Version);

    public ChartStructure WithExcludeSeries(ImmutableHashSet<SeriesKey> excludeSeries) =>
        new(PlotDefinition, CategoryDimension, SeriesDimension, Categories, Series, excludeSeries, SeriesDirection, Version);

    /// <summary>
    /// Returns this unchanged for the same instance. Otherwise, each stored series whose value axis
    /// key is missing from the new definition moves to its first axis. Example: replacing axes P
    /// and S with P alone moves the series on S to P. If there are no axes and such a series
    /// exists, First throws.
    /// </summary>
    public ChartStructure WithPlotDefinition(IPlotDefinition plotDefinition)
    {
        if (ReferenceEquals(PlotDefinition, plotDefinition))
            return this;

        var axisKeys = plotDefinition.ValueAxisSettings.Select(x => x.Key).ToArray();

        var updatedSeries = Series;
        foreach (var series in Series)
        {
            if (!axisKeys.Contains(series.ValueAxisKey))
            {
                updatedSeries = updatedSeries.Replace(series, series with { ValueAxisKey = axisKeys.First() });
            }
        }

        return new(plotDefinition, CategoryDimension, SeriesDimension, Categories, updatedSeries, ExcludeSeries, SeriesDirection, Version);
    }

    public ChartStructure WithSeriesDimension(ModableValue<DataDimensionKey> seriesDimension) =>
        new(PlotDefinition, CategoryDimension, seriesDimension, Categories, Series, ExcludeSeries, SeriesDirection, Version);

    public ChartStructure WithSeriesDirection(DimensionDirection dataDirection) =>
        new(PlotDefinition, CategoryDimension, SeriesDimension, Categories, Series, ExcludeSeries, dataDirection, Version);

    public ChartStructure WithSeries(ImmutableArray<ChartSeriesDefinition> series) =>
        new(PlotDefinition, CategoryDimension, SeriesDimension, Categories, series, ExcludeSeries, SeriesDirection, Version);

    public ChartStructure WithVersion(ObjectVersion version) =>
        new(PlotDefinition, CategoryDimension, SeriesDimension, Categories, Series, ExcludeSeries, SeriesDirection, version);

    /// <summary>
    /// The three generators share one namespace GUID, so the same input always gives the same key,
    /// and a category key and a series key derived from the same data key carry the same GUID.
    /// </summary>
    public static DataDimensionKey GenerateDataDimensionKey(SeriesKey seriesKey)
    {
        return new(GuidUtility.CreateDeterministic(s_scrambleId, seriesKey.Id));
    }

    /// <summary>
    /// Snapshot derives category structure keys with this, so category exclusions stored by key
    /// match again on the next resolution.
    /// </summary>
    public static StructureDimensionKey GenerateDeterministicCategoryKey(DataDimensionKey dataDimensionKey)
    {
        return new(GuidUtility.CreateDeterministic(s_scrambleId, dataDimensionKey.Id));
    }

    /// <summary>
    /// Snapshot derives series keys with this, so ExcludeSeries and stored series match generated
    /// series by data key across resolutions.
    /// </summary>
    public static SeriesKey GenerateDeterministicSeriesKey(DataDimensionKey dataDimensionKey)
    {
        return new(GuidUtility.CreateDeterministic(s_scrambleId, dataDimensionKey.Id));
    }

    public sealed class Serializer : CompositeSerializer<ChartStructure>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Ids 2, 3, 6, 7, 8, 10, 12 and 13 are current members; 1, 4, 5, 9 and 11 are read
            // only as migration sources.
            RegisterMigration<ImmutableArray<IPlotDefinition>>(1);
            RegisterMember<ModableValue<DataDimensionKey>>(2, nameof(CategoryDimension));
            RegisterMember<ModableValue<DataDimensionKey>>(3, nameof(SeriesDimension));
            RegisterMigration<IPlotDefinition>(4);
            RegisterMigration<ImmutableArray<SeriesDefinition>>(5);
            RegisterMember<ImmutableHashSet<SeriesKey>>(6, nameof(ExcludeSeries));
            RegisterMember<DimensionDirection>(7, nameof(SeriesDirection));
            RegisterMember<IPlotDefinition>(8, nameof(PlotDefinition));
            RegisterMigration<ImmutableArray<SeriesDefinition>>(9);
            RegisterMember<ChartCategoryStructure>(10, nameof(Categories));
            RegisterMigration<ChartStructureVersion>(11);
            RegisterMember<ImmutableArray<ChartSeriesDefinition>>(12, nameof(Series));
            RegisterMember<ObjectVersion>(13, nameof(Version));
        }

        /// <summary>
        /// Runs in dependency order: member 4 from 1, then 8 from 4 or 1, then series 9 from 5
        /// using the axes of 8, then 12 from 9, then version 13 from 11. Each step reads values
        /// that earlier steps filled.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // An old list of plot definitions keeps only its first entry.
            if (message.IsExplicitlySet(1) && !message.IsExplicitlySet(4))
            {
                var plotDefinitions = message.GetMemberValue<ImmutableArray<IPlotDefinition>>(1);
                message.OverwriteValue(4, plotDefinitions.First());
            }

            if (!message.IsExplicitlySet(8))
            {
                var plotDefinition = (IPlotDefinition?)null;

                if (message.IsExplicitlySet(4))
                {
                    plotDefinition = message.GetMemberValue<IPlotDefinition>(4);
                }
                else if (message.IsExplicitlySet(1))
                {
                    plotDefinition = message.GetMemberValue<ImmutableArray<IPlotDefinition>>(1).First();
                }
                else
                {
                    // Data with neither a current nor an old plot definition cannot be read.
                    throw new InvalidOperationException($"Could not find plot definition to migrate from");
                }

                // Migrated definitions that have a category axis get Outside placement.
                if (plotDefinition is IPlotDefinitionWithCategoryAxis withCategoryAxis)
                {
                    plotDefinition = withCategoryAxis
                        .CategoryAxis
                        .WithPlacement(AxisPlacement.Outside)
                        .Pipe(withCategoryAxis.WithCategoryAxis);
                }

                message.OverwriteValue(8, plotDefinition);
            }

            // Old data without excludes or direction gets an empty set and Row.
            message.SetMigrationDefaultValue(6, ImmutableHashSet<SeriesKey>.Empty);
            message.SetMigrationDefaultValue(7, DimensionDirection.Row);

            if (!message.IsExplicitlySet(9))
            {
                if (message.IsExplicitlySet(5))
                {
                    var previousSeriesStructure = message.GetMemberValue<ImmutableArray<SeriesDefinition>>(5);

                    var axes = message.GetMemberValueMaybe<IPlotDefinition>(8)
                        .PipeNullable(static x => x.ValueAxisSettings); // the value axes of the 'previous' plot definition

                    var primaryValueAxisKey = axes
                        .PipeMaybe(static x =>
                            x.MaybeFirst()!) // the "primary" value axis for the previous plot definition
                        .PipeNullable(static x => x.Key); // the value axis key

                    if (axes.HasValue)
                    {
                        // With exactly two value axes and no series on the second one, a zero
                        // line-thickness customisation targeting that axis is added to the style
                        // through InsertBehind.
                        if (axes.Value.Length == 2)
                        {
                            if (!previousSeriesStructure.Any(x => x.ValueAxisKey == axes.Value[1].Key))
                            {
                                if (message.GetMemberValue<IPlotDefinition>(8) is IStaticStylePlotDefinition stylePlotDefinition)
                                {
                                    stylePlotDefinition = stylePlotDefinition.Style.LineThickness
                                        .InsertBehind(new StaticCustomization<double>(new SingleValueAxisCustomizationTarget(axes.Value[1].Key), 0))
                                        .Pipe(stylePlotDefinition.Style.WithLineThickness)
                                        .Pipe(stylePlotDefinition.WithStyle);

                                    message.OverwriteValue(8, stylePlotDefinition);
                                }
                            }
                        }
                    }

                    // apply migration rule
                    if (primaryValueAxisKey.HasValue)
                    {
                        // Series on the primary axis stay unchanged; every other series gets
                        // combine-as-line settings.
                        previousSeriesStructure =
                            previousSeriesStructure
                                .Select(x => x.ValueAxisKey == primaryValueAxisKey.Value ? x : x.WithSettings(CombineAsLinePlotSeriesSettings.Create())).ToImmutableArray();
                    }

                    message.OverwriteValue(9, previousSeriesStructure);

                }
                else
                {
                    // Without any old series, member 9 is set to an empty array.
                    message.OverwriteValue(9, ImmutableArray<SeriesDefinition>.Empty);
                }
            }

            message.SetMigrationDefaultValue(10, ChartCategoryStructure.Empty);

            // Copies every field of each old SeriesDefinition into a ChartSeriesDefinition,
            // keeping order.
            if (message.IsExplicitlySet(9) && !message.IsExplicitlySet(12))
            {
                var seriesStructure = message.GetMemberValue<ImmutableArray<SeriesDefinition>>(9);

                var seriesDefinitionBuilder = ImmutableArray.CreateBuilder<ChartSeriesDefinition>(seriesStructure.Length);

                foreach (var seriesDefinition in seriesStructure)
                {
                    seriesDefinitionBuilder.Add(new ChartSeriesDefinition(
                        seriesDefinition.Key,
                        seriesDefinition.ValueAxisKey,
                        seriesDefinition.SeriesName,
                        seriesDefinition.DataKey,
                        seriesDefinition.IsVisible,
                        seriesDefinition.ColorPointer,
                        seriesDefinition.Settings));
                }

                var updatedSeriesDefinitions = seriesDefinitionBuilder.MoveToImmutable();

                message.OverwriteValue(12, updatedSeriesDefinitions);
            }

            // Data without a version member starts from an empty version, so unlike Create it
            // enables no flags unless old member 11 carried them. Without VisibilityFromData,
            // snapshots do not record each dimension's own visibility.
            if (!message.IsExplicitlySet(13))
            {
                var version = ObjectVersion.Empty;

                if (message.IsExplicitlySet(11))
                {
                    var previousStructureVersion = message.GetMemberValue<ChartStructureVersion>(11);

                    if (previousStructureVersion.StackedSupportsDateAxis)
                        version = version.Enable(ObjectVersionFlag.StackedSupportsDateAxis);

                    if (previousStructureVersion.VisibilityFromData)
                        version = version.Enable(ObjectVersionFlag.VisibilityFromData);

                }

                message.OverwriteValue(13, version);
            }
        }
    }
}
