/*
 * Holds an immutable description of a chart's series: their order, the direction they run in, a
 * setting mode, an optional category dimension and an optional sort. GenerateDerived rebuilds the
 * series list from the current data dimensions. It keeps surviving series, adds new ones,
 * refreshes automatic names and applies the sort, then returns a copy through WithItems. Every
 * With method returns a new instance, so callers must keep the result. The nested serializer
 * stores the five properties under fixed indices.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification
{
    public sealed class SeriesStructure : IDataEquatable<SeriesStructure>
    {
        public sealed class Serializer : CompositeSerializer<SeriesStructure>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                // Each member is registered under its own index, 0 through 4. Migrate refers to
                // members by these same indices, so the two must change together.
                RegisterMember(0, x => x.Direction);
                RegisterMember(1, x => x.Mode);
                RegisterMember(2, x => x.Items);
                RegisterMember(3, x => x.CategoryDimension);
                RegisterMember(4, x => x.SortingDefinition);
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Members 3 and 4, the category dimension and the sorting definition, are given
                // null as their migration default value.
                message.SetMigrationDefaultValue(3, null);
                message.SetMigrationDefaultValue(4, null);
            }
        }

        /// <summary>
        /// Both shared empties are built on first use and then reused. They differ only in
        /// direction; each has no series, Automatic mode and no category dimension or sort.
        /// </summary>
        private static readonly Lazy<SeriesStructure> s_empty = new(() => Create(DimensionDirection.Column));

        private static readonly Lazy<SeriesStructure> s_emptyRow = new(() => Create(DimensionDirection.Row));

        /// <summary>
        /// Stores the arguments as given, with no checks. Public code gets instances through
        /// Create, the two empties and the With methods.
        /// </summary>
        private SeriesStructure(ImmutableArray<SeriesDefinition> dimensionKeys, DimensionDirection direction,
            SettingMode mode, DataDimensionKey? categoryDimension, ChartSortingDefinition? sortingDefinition)
        {
            Items = dimensionKeys;
            Direction = direction;
            Mode = mode;
            CategoryDimension = categoryDimension;
            SortingDefinition = sortingDefinition;
        }

        public static SeriesStructure Empty => s_empty.Value;

        public static SeriesStructure EmptyRow => s_emptyRow.Value;

        public DataDimensionKey? CategoryDimension
        {
            get;
        }

        public DimensionDirection Direction
        {
            get;
        }

        public ImmutableArray<SeriesDefinition> Items
        {
            get;
        }

        public SettingMode Mode
        {
            get;
        }

        public ChartSortingDefinition? SortingDefinition
        {
            get;
        }

        public static SeriesStructure Create(DimensionDirection dimensionDirection)
        {
            return new SeriesStructure(ImmutableArray<SeriesDefinition>.Empty, dimensionDirection, SettingMode.Automatic,
                null,
                null);
        }

        /// <summary>
        /// Precondition: valueAxisSettings must hold at least one element, because new series are
        /// bound to the first axis key. seriesName names series in Automatic name mode and feeds
        /// name sorting; getCellData feeds value sorting.
        /// </summary>
        public SeriesStructure GenerateDerived(
            ImmutableArray<DataDimensionDefinition> dataDimensions,
            ImmutableArray<DataDimensionDefinition> categories,
            DataDimensionVisibility dataDimensionVisibility,
            ImmutableHashSet<DataDimensionKey> specialKeys,
            ImmutableArray<ValueAxisSettings> valueAxisSettings,
            Func<DataDimensionKey, ModableValue<Text>> seriesName,
            Func<DataDimensionKey, SeriesKey> GenerateDeterministicSeriesKey,
            Func<DataDimensionKey, DataDimensionKey, ContentCell?> getCellData)
        {
            // Do not allow to use special keys. They are used only for internal purpose.
            var oldSeries = Items;
            var dataKeys = dataDimensions.Select(x => x.Key).ToImmutableHashSet();
            var structureDataKeys = oldSeries.Select(x => x.DataKey).ToImmutableHashSet();

            // Old series survive only if their data key is still among the dimensions. They keep
            // their relative order, visibility and settings.
            var existingSeries = oldSeries
                .Where(c => dataKeys.Contains(c.DataKey));

            // Keys with no series yet become new series, in dimension order, excluding special
            // keys. Each gets a key from the deterministic callback, the first value axis, an
            // automatic name, visibility from dataDimensionVisibility and default plot settings.
            // Example: old series on A and B, with dimensions B, C and special S, give B kept and
            // then C added.
            var newSeries = dataDimensions
                .Select(x => x.Key)
                .Where(x => !structureDataKeys.Contains(x))
                .Except(specialKeys)
                .Select(key =>
                    SeriesDefinition.Create(GenerateDeterministicSeriesKey(key), valueAxisSettings[0].Key,
                        ModableValue<Text>.Automatic(), key, dataDimensionVisibility.IsVisible(key),
                        PlotSeriesSettings.Default)
                );

            // Automatic names are refreshed from seriesName and manual ones are kept. The sort
            // then runs, and DistinctBy keeps only the first series for each series key, so a
            // later duplicate is dropped. Nothing is evaluated until ToImmutableArray.
            var theSeries = existingSeries.Concat(newSeries)
                .Select(s =>
                    s.SeriesName.Mode == SettingMode.Automatic ? s.WithSeriesName(seriesName(s.DataKey)) : s)
                .Pipe(x => Sort(x, categories, seriesName, getCellData))
                .DistinctBy(x => x.Key)
                .ToImmutableArray();

            // Only Items changes; direction, mode, category dimension and sorting stay as they are
            // on this instance.
            return theSeries.Pipe(WithItems);
        }

        public DataPointerConstraint GetCategoryValueConstraint()
        {
            // Series in columns keep their category names in a column, series in rows in a row: the
            // category dimension is the constraint's column or row, and each category's own key the
            // other side. With no category dimension nothing is constrained.
            return CategoryDimension is not { } categoryDimension
                ? DataPointerConstraint.NoConstraint
                : Direction == DimensionDirection.Column
                    ? new(CategoryDimension, null)
                    : new(null, CategoryDimension);
        }

        /// <summary>
        /// Orders by the plain text of each series' name, using the callback's name when the name
        /// is Automatic, compared in the invariant culture. The original definitions are returned
        /// in that order.
        /// </summary>
        static IEnumerable<SeriesDefinition> SortByName(
            IEnumerable<SeriesDefinition> seriesDefinition,
            SortingDirection direction,
            Func<DataDimensionKey, ModableValue<Text>> seriesName)
        {
            var list = seriesDefinition
                .Select(x => (x,
                    x.SeriesName.Mode == SettingMode.Automatic ? seriesName(x.DataKey) : x.SeriesName))
                .Select(x => (x.Item1, x.Item2.Value.ToPlainText()))
                .Pipe(x =>
                    direction == SortingDirection.Ascending
                        ? x.OrderBy(a => a.Item2, StringComparer.InvariantCulture)
                        : x.OrderByDescending(a => a.Item2, StringComparer.InvariantCulture))
                .Select(x => x.Item1);
            return list;
        }

        static IEnumerable<SeriesDefinition> SortByValue(
            IEnumerable<SeriesDefinition> seriesDefinition,
            ImmutableArray<DataDimensionDefinition> categories,
            SortingDirection direction,
            Func<DataDimensionKey, DataDimensionKey, ContentCell?> getCellData)
        {
            var list = seriesDefinition
                .Select(x => new { s = x, SortingValue = x.DataKey })
                .Select(x =>
                {
                    // Scores a series by summing, over all categories, the number in its cell when
                    // the content yields a single number run. Missing or non-numeric cells add
                    // nothing, so a series with no numbers scores 0. Example: cells 3, text and 4
                    // give 7.
                    var data = categories
                        .Select(c => getCellData(c.Key, x.SortingValue))
                        .Select(a => a?.Content.AsSingleInline<NumberRun>())
                        .ExceptNulls()
                        .Sum(b => b.Number!.Value);

                    return (x.s, data);
                })
                .Pipe(x => direction == SortingDirection.Ascending
                    ? x.OrderBy(s => s.data)
                    : x.OrderByDescending(s => s.data))
                .Select(x => x.s);

            return list;
        }

        IEnumerable<SeriesDefinition> Sort(
            IEnumerable<SeriesDefinition> seriesDefinition,
            ImmutableArray<DataDimensionDefinition> categories,
            Func<DataDimensionKey, ModableValue<Text>> seriesName,
            Func<DataDimensionKey, DataDimensionKey, ContentCell?> getCellData)
        {
            // With no sorting definition the input order is kept.
            var sd = SortingDefinition;
            if (sd is null)
                return seriesDefinition;

            // SortingType.Value sorts by summed cell values and any other type sorts by name, both
            // in the definition's direction.
            return sd.SortingType == SortingType.Value
                ? SortByValue(seriesDefinition, categories, sd.Direction, getCellData)
                : SortByName(seriesDefinition, sd.Direction, seriesName);
        }

        /// <summary>
        /// Items are compared in order with SequenceEqual, so the same series in another order make
        /// the structures unequal; the other four properties use ==.
        /// </summary>
        public bool Equals(SeriesStructure? other)
        {
            return ReferenceEquals(this, other) ||
                   other != null && Items.SequenceEqual(other.Items)
                                 && Direction == other.Direction
                                 && Mode == other.Mode
                                 && CategoryDimension == other.CategoryDimension
                                 && SortingDefinition == other.SortingDefinition;
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as SeriesStructure);
        }

        /// <summary>
        /// Hashes the series in order together with direction, mode and category dimension; the
        /// sorting definition is not part of the hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new HashCode();
            hashCode.AddRange(Items);
            hashCode.Add(Direction);
            hashCode.Add(Mode);
            hashCode.Add(CategoryDimension);
            return hashCode.ToHashCode();
        }

        public bool IsDataEqual(SeriesStructure other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Lazily filters Items to the series whose IsVisible is set, keeping Items order.
        /// </summary>
        public IEnumerable<SeriesDefinition> VisibleSeries()
        {
            return Items.Where(x => x.IsVisible);
        }

        /// <summary>
        /// Each With method copies the other four properties into a new instance and leaves this
        /// one unchanged.
        /// </summary>
        public SeriesStructure WithCategoryDimension(DataDimensionKey? categoryDimension)
        {
            return new(Items, Direction, Mode, categoryDimension, SortingDefinition);
        }

        public SeriesStructure WithDirection(DimensionDirection direction)
        {
            return new(Items, direction, Mode, CategoryDimension, SortingDefinition);
        }

        public SeriesStructure WithItems(ImmutableArray<SeriesDefinition> keys)
        {
            return new(keys, Direction, Mode, CategoryDimension, SortingDefinition);
        }

        public SeriesStructure WithMode(SettingMode mode)
        {
            return new(Items, Direction, mode, CategoryDimension, SortingDefinition);
        }

        public SeriesStructure WithSortingDefinition(ChartSortingDefinition sortingDefinition)
        {
            return new(Items, Direction, Mode, CategoryDimension, sortingDefinition);
        }
    }
}
