/*
 * Builds the plot selection that results from targeting a marker or line segment of one series,
 * given the current selection and the plot's ordered categories and series. Resolve checks that
 * the current selection is on the same plot definition and then branches on the mode. Cycle and
 * Invert step from a whole-series selection to a single marker or segment, and back to the whole
 * series. Range grows the current marker selection into a block that covers every category and
 * every series between the old selection and the target. All helpers are pure and rebuild
 * positions from input.Categories and input.Series on each call.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Functional;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.Selection
{
    public class SelectMarkersProcess : IProcess<PlotSelectionResult, PlotSelection>
    {
        public SelectMarkersProcess(SeriesKey seriesKey, PlotDefinitionKey plotDefinitionKey, StructureDimensionKey categoryKey, PlotKind plotKind, SelectionMode mode, bool lineSegment)
        {
            _seriesKey = seriesKey;
            _plotDefinitionKey = plotDefinitionKey;
            _categoryKey = categoryKey;
            _plotKind = plotKind;
            _mode = mode;
            _lineSegment = lineSegment;
        }

        private readonly StructureDimensionKey _categoryKey;
        /// <summary>
        /// When true, the target is the line segment that starts at _categoryKey, so results also
        /// hold that segment and the marker at its far end.
        /// </summary>
        private readonly bool _lineSegment;
        private readonly SelectionMode _mode;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly PlotKind _plotKind;
        private readonly SeriesKey _seriesKey;

        /// <summary>
        /// Returns the markers at both ends of the segment: the one at categoryKey and the one at
        /// the next category. If categoryKey is the last category, or is not found, only the one
        /// marker is returned.
        /// </summary>
        private static IMarkerSelection CreateFromCategory(SeriesKey seriesKey, StructureDimensionKey categoryKey, PlotSelectionResult input)
        {
            var next = GetNextCategoryKey(categoryKey, input);

            if (next.HasValue)
            {
                return CompositeMarkerSelection.Create(
                    new SingleMarkerSelection(seriesKey, categoryKey),
                    new SingleMarkerSelection(seriesKey, next.Value));
            }

            return new SingleMarkerSelection(seriesKey, categoryKey);
        }

        /// <summary>
        /// Returns one marker for each series and category pair, plus one segment for each series
        /// at every listed category whose successor in the list is also its direct neighbour in
        /// input.Categories.
        /// </summary>
        private static (CompositeMarkerSelection CompositeMarkerSelection, CompositeSeriesSelection CompositeSeriesSelection) GenerateCompositeSelection(
            StructureDimensionKey[] categoryKeys,
            SeriesKey[] seriesKeys,
            PlotSelectionResult input)
        {
            var markerBuilder = ImmutableArray.CreateBuilder<SingleMarkerSelection>();
            var seriesBuilder = ImmutableArray.CreateBuilder<SeriesSegmentSelection>();

            // Callers pass keys in reversed or set order, so they are put back into plot order
            // before adjacency is tested.
            categoryKeys = categoryKeys.OrderBy(x => input.Categories.FindIndex(y => y.StructureKey == x))
                .ToArray();

            for (var i = 0; i < categoryKeys.Length; i++)
            {
                var categoryKey = categoryKeys[i];

                markerBuilder.AddRange(seriesKeys.Select(s => new SingleMarkerSelection(s, categoryKey)));

                var index = input.Categories.FindIndex(x => x.StructureKey == categoryKey);

                // With categories [A,B,C,D] and keys [B,C,D], segments are added at B and C; D is
                // last, so it starts none.
                if (i + 1 < categoryKeys.Length)
                {
                    if (index + 1 < input.Categories.Length)
                    {
                        if (categoryKeys[i + 1] == input.Categories[index + 1].StructureKey)
                        {
                            seriesBuilder.AddRange(seriesKeys.Select(s => new SeriesSegmentSelection(s, categoryKey)));
                        }
                    }
                }
            }

            return (new CompositeMarkerSelection(markerBuilder.ToImmutableArray()),
                new CompositeSeriesSelection(seriesBuilder.ToImmutableArray()));
        }

        /// <summary>
        /// A SeriesMarkerSelection on another series moves the selection to the whole target
        /// series. Any other marker selection steps down to the target segment or marker.
        /// </summary>
        private PlotSelection GenerateCycleFromMarkerSelection(PlotSelectionResult input)
        {
            if (input.PlotSelection.MarkerSelection.Value is SeriesMarkerSelection selection &&
                selection.SeriesKey != _seriesKey)
            {
                return PlotSelection.Create(_plotDefinitionKey,
                    new SingleSeriesSelection(_seriesKey),
                    new SeriesMarkerSelection(_seriesKey));
            }

            if (_lineSegment)
            {
                var markerSelection = CreateFromCategory(_seriesKey, _categoryKey, input);

                return PlotSelection.Create(_plotDefinitionKey,
                    new SeriesSegmentSelection(_seriesKey, _categoryKey), markerSelection);
            }

            return PlotSelection.Create(_plotDefinitionKey, new SingleMarkerSelection(_seriesKey, _categoryKey));
        }

        /// <summary>
        /// A SingleSeriesSelection steps down to the whole target series with all its markers,
        /// whatever series it named. Other series selections go to the target segment or marker.
        /// </summary>
        private PlotSelection GenerateCycleFromSeriesSelection(PlotSelectionResult input)
        {
            if (input.PlotSelection.SeriesSelection.Value is SingleSeriesSelection)
            {
                return PlotSelection.Create(_plotDefinitionKey,
                    new SingleSeriesSelection(_seriesKey),
                    new SeriesMarkerSelection(_seriesKey));
            }

            if (_lineSegment)
            {
                var markerSelection = CreateFromCategory(_seriesKey, _categoryKey, input);

                return PlotSelection.Create(_plotDefinitionKey,
                    new SeriesSegmentSelection(_seriesKey, _categoryKey), markerSelection);
            }

            return PlotSelection.Create(_plotDefinitionKey, new SingleMarkerSelection(_seriesKey, _categoryKey));
        }

        /// <summary>
        /// Marker selection takes precedence over series selection. With neither, the whole target
        /// series is selected.
        /// </summary>
        private PlotSelection GenerateCycle(PlotSelectionResult input)
        {
            if (input.PlotSelection.MarkerSelection.HasValue)
            {
                return GenerateCycleFromMarkerSelection(input);
            }

            if (input.PlotSelection.SeriesSelection.HasValue)
            {
                return GenerateCycleFromSeriesSelection(input);
            }

            return PlotSelection.Create(_plotDefinitionKey,
                new SingleSeriesSelection(_seriesKey),
                new SeriesMarkerSelection(_seriesKey));
        }

        /// <summary>
        /// Expects MarkerSelection to have a value, which Resolve checks. Marker selection types
        /// not matched below fall through to a single marker at the target.
        /// </summary>
        private PlotSelection GenerateRange(PlotSelectionResult input)
        {
            switch (input.PlotSelection.MarkerSelection.Value)
            {
                case SingleMarkerSelection selection:
                {
                    // A set, so a target equal to the selected category, or a next category
                    // already present, adds no duplicate key.
                    var categoryKeys = new HashSet<StructureDimensionKey>
                    {
                        selection.CategoryKey
                    };

                    if (_categoryKey != selection.CategoryKey)
                    {
                        categoryKeys.Add(_categoryKey);
                    }

                    if (_lineSegment)
                    {
                        var nextCategoryKey = GetNextCategoryKey(_categoryKey, input);

                        if (nextCategoryKey.HasValue && !categoryKeys.Contains(nextCategoryKey.Value))
                        {
                            categoryKeys.Add(nextCategoryKey.Value);
                        }
                    }

                    // Expands the keys to every category between the outermost ones. For example,
                    // B and D give B, C and D.
                    var whereCategories = GetCategoryKeys(input, categoryKeys);
                    var seriesKeys = GetSeriesKeys(input, _seriesKey, selection.SeriesKey);
                    var (markerSelection, seriesSelection) = GenerateCompositeSelection(whereCategories, seriesKeys, input);

                    // A range inside one category has no adjacent pair, so no segments are
                    // produced and only the markers are returned.
                    if (seriesSelection.Selections.Length > 0)
                    {
                        return PlotSelection.Create(_plotDefinitionKey, seriesSelection, markerSelection);
                    }

                    return PlotSelection.Create(_plotDefinitionKey, markerSelection);
                }
                case SeriesMarkerSelection selection:
                {
                    var seriesKeys = GetSeriesKeys(input, _seriesKey, selection.SeriesKey);

                    // The old selection covered a whole series, so the range spans every category
                    // for each series between the two. It includes a segment at every category,
                    // the last one as well.
                    var (markerSelection, seriesSelection) = input.Categories
                        .SelectMany(c => seriesKeys.Select(s => (
                            new SingleMarkerSelection(s, c.StructureKey),
                            new SeriesSegmentSelection(s, c.StructureKey))))
                        .Pipe(x => (CompositeMarkerSelection.Create(x.Select(j => j.Item1).ToArray()),
                            CompositeSeriesSelection.Create(x.Select(j => j.Item2).ToArray())));

                    return PlotSelection.Create(_plotDefinitionKey, seriesSelection, markerSelection);
                }
                case CompositeMarkerSelection selection:
                {
                    // Gathers the series and categories already covered, so the new block encloses
                    // the old one as well as the target.
                    var (allSeriesKeys, allCategoryKeys) = selection.Selections.Select(x => (x.SeriesKey, x.CategoryKey))
                        .Pipe(x => (x.Select(j => j.SeriesKey).Distinct().ToHashSet(),
                            x.Select(j => j.CategoryKey).Distinct().ToHashSet()));

                    if (!allCategoryKeys.Contains(_categoryKey))
                    {
                        allCategoryKeys.Add(_categoryKey);
                    }

                    if (!allSeriesKeys.Contains(_seriesKey))
                    {
                        allSeriesKeys.Add(_seriesKey);
                    }

                    if (_lineSegment)
                    {
                        var nextCategoryKey = GetNextCategoryKey(_categoryKey, input);

                        if (nextCategoryKey.HasValue && !allCategoryKeys.Contains(nextCategoryKey.Value))
                        {
                            allCategoryKeys.Add(nextCategoryKey.Value);
                        }
                    }

                    var whereCategories = GetCategoryKeys(input, allCategoryKeys);
                    var seriesKeys = GetSeriesKeys(input, allSeriesKeys);

                    var (markerSelection, seriesSelection) =
                        GenerateCompositeSelection(whereCategories, seriesKeys, input);


                    if (seriesSelection.Selections.Length > 0)
                    {
                        return PlotSelection.Create(_plotDefinitionKey, seriesSelection, markerSelection);
                    }

                    return PlotSelection.Create(_plotDefinitionKey, markerSelection);
                }
            }

            return PlotSelection.Create(_plotDefinitionKey,
                new SingleMarkerSelection(_seriesKey, _categoryKey));
        }

        /// <summary>
        /// Keeps the run from the first to the last category found in keys, trimming those outside
        /// it. The result is in reverse plot order: for [A,B,C,D,E] and keys {B,D} it is [D,C,B].
        /// The result is empty if no key matches.
        /// </summary>
        private static StructureDimensionKey[] GetCategoryKeys(PlotSelectionResult input, IEnumerable<StructureDimensionKey> keys)
        {
            return input.Categories.Select(x => x.StructureKey)
                .SkipWhile(x => !keys.Contains(x))
                .Reverse()
                .SkipWhile(x => !keys.Contains(x))
                .ToArray();
        }

        /// <summary>
        /// Null when categoryKey is last or absent, since SkipWhile then leaves nothing past the
        /// skipped element.
        /// </summary>
        private static StructureDimensionKey? GetNextCategoryKey(StructureDimensionKey categoryKey, PlotSelectionResult input)
        {
            return input.Categories.Select(x => x.StructureKey)
                .SkipWhile(x => !x.Equals(categoryKey))
                .Skip(1)
                .Select(x => (StructureDimensionKey?)x)
                .FirstOrDefault();
        }

        /// <summary>
        /// Same trimming as GetCategoryKeys, over the SeriesResult entries of input.Series only,
        /// and also in reverse order. Series order is not restored later, so markers within a
        /// category follow this reversed order.
        /// </summary>
        private static SeriesKey[] GetSeriesKeys(PlotSelectionResult input, IEnumerable<SeriesKey> keys)
        {
            return input.Series.OfType<SeriesResult>()
                .Select(x => x.Key)
                .SkipWhile(x => !keys.Contains(x))
                .Reverse()
                .SkipWhile(x => !keys.Contains(x))
                .ToArray();
        }

        private static SeriesKey[] GetSeriesKeys(PlotSelectionResult input, SeriesKey a, SeriesKey b)
        {
            return GetSeriesKeys(input, new[]
            {
                a,
                b
            });
        }

        /// <summary>
        /// A selection on another plot definition is replaced by the whole target series instead of
        /// being combined with the target.
        /// </summary>
        public PlotSelection Resolve(PlotSelectionResult input)
        {
            if (input.PlotSelection.PlotDefinitionKey != _plotDefinitionKey)
            {
                return PlotSelection.Create(_plotDefinitionKey,
                    new SingleSeriesSelection(_seriesKey),
                    new SeriesMarkerSelection(_seriesKey));
            }

            switch (_mode)
            {
                // Invert is handled exactly like Cycle.
                case SelectionMode.Invert:
                case SelectionMode.Cycle:
                    return GenerateCycle(input);
                case SelectionMode.Range:
                    if (!input.PlotSelection.MarkerSelection.HasValue)
                    {
                        // With no marker selection there is nothing to extend marker by marker, so
                        // the series-level process resolves the range.
                        return new SelectSeriesProcess(_seriesKey, _plotDefinitionKey, _categoryKey, _mode).Resolve(input);
                    }

                    return GenerateRange(input);
                default:
                    // Other modes select all markers of the target series, without a series
                    // selection.
                    return PlotSelection.Create(_plotDefinitionKey, new SeriesMarkerSelection(_seriesKey));
            }
        }
    }
}
