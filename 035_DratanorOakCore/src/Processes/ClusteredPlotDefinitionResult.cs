/*
 * Summarises one clustered plot definition after harvesting. It records the lowest- and
 * highest-indexed categories that were added, a first and last series key, and a two-way map
 * between series keys and series indices. The private Builder collects these values through
 * repeated Add calls, and ToResult then freezes them into an instance. The constructor is private,
 * so CreateBuilder is the only way to get one.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Tables;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Processes
{
    public sealed class ClusteredPlotDefinitionResult : IClusteredPlotDefinitionResult
    {
        private ClusteredPlotDefinitionResult(PlotDefinitionKey key,
            StructureDimensionKey? firstCategory,
            StructureDimensionKey? lastCategory,
            SeriesKey? firstSeriesKey,
            SeriesKey? lastSeriesKey,
            SeriesKeyMap seriesKeyMap)
        {
            Key = key;
            FirstCategory = firstCategory;
            LastCategory = lastCategory;
            FirstSeriesKey = firstSeriesKey;
            LastSeriesKey = lastSeriesKey;
            SeriesKeyMap = seriesKeyMap;
        }

        public StructureDimensionKey? FirstCategory { get; }
        public SeriesKey? FirstSeriesKey { get; }
        public PlotDefinitionKey Key { get; }
        public StructureDimensionKey? LastCategory { get; }
        public SeriesKey? LastSeriesKey { get; }
        public SeriesKeyMap SeriesKeyMap { get; }

        internal static IPlotDefinitionResultBuilder CreateBuilder(PlotDefinitionKey key)
        {
            return new Builder(key);
        }

        private class Builder : IPlotDefinitionResultBuilder
        {
            /// <summary>
            /// The bounds start at int.MaxValue and int.MinValue, so the first Add moves both of
            /// them unless its index is exactly one of those extremes.
            /// </summary>
            public Builder(PlotDefinitionKey key)
            {
                _key = key;
                _firstCategoryIndex = int.MaxValue;
                _lastCategoryIndex = int.MinValue;
                _seriesKeyMap = new SeriesKeyMap();
            }

            private readonly PlotDefinitionKey _key;

            private int _firstCategoryIndex;
            private StructureDimensionKey? _firstCategoryKey;

            private SeriesKey? _firstSeriesKey;

            private int _lastCategoryIndex;

            private StructureDimensionKey? _lastCategoryKey;

            private SeriesKey? _lastSeriesKey;

            private SeriesKeyMap _seriesKeyMap;

            /// <summary>
            /// Tracks the category bounds by index. For example, with indices 3, 1 and 5 added in
            /// that order, the first key ends up as category 1 and the last key as category 5. The
            /// series keys use ??=, so they come from the first call that moves a bound and has a
            /// non-empty sequence; normally that is the first call. seriesKeys may be enumerated up
            /// to five times, so it must give the same items each time.
            /// </summary>
            public void Add(Category result, StructureDimensionKey categoryKey, IEnumerable<(int, SeriesKey)> seriesKeys)
            {
                var index = result.Index;
                if (index < _firstCategoryIndex)
                {
                    _firstCategoryIndex = index;
                    _firstCategoryKey = categoryKey;
                    _firstSeriesKey ??= seriesKeys.Select(x => (SeriesKey?)x.Item2).FirstOrDefault();
                    _lastSeriesKey ??= seriesKeys.Select(x => (SeriesKey?)x.Item2).LastOrDefault();
                }
                if (index > _lastCategoryIndex)
                {
                    _lastCategoryIndex = index;
                    _lastCategoryKey = categoryKey;
                    _firstSeriesKey ??= seriesKeys.Select(x => (SeriesKey?)x.Item2).FirstOrDefault();
                    _lastSeriesKey ??= seriesKeys.Select(x => (SeriesKey?)x.Item2).LastOrDefault();
                }

                // Every series pair is recorded, even when the category did not move a bound.
                // SeriesKeyMap keeps the first mapping it sees for each key and for each index.
                foreach (var (seriesIndex, seriesKey) in seriesKeys)
                {
                    _seriesKeyMap.Add(seriesKey, seriesIndex);
                }
            }

            /// <summary>
            /// The builder hands over its own SeriesKeyMap instance rather than a copy, so any Add
            /// after ToResult would also change the result's map.
            /// </summary>
            public IPlotDefinitionResult ToResult() => new ClusteredPlotDefinitionResult(_key, _firstCategoryKey, _lastCategoryKey, _firstSeriesKey, _lastSeriesKey, _seriesKeyMap);
        }
    }
}
