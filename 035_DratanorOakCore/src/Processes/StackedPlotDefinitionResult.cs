/*
 * Summarises one stacked plot definition after harvesting: its lowest- and highest-indexed
 * categories and a two-way map between series keys and series indices. Unlike the clustered
 * result, it keeps no first or last series key. Results come only from the private Builder,
 * through CreateBuilder, Add and ToResult.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Tables;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Processes
{
    public sealed class StackedPlotDefinitionResult : IStackedPlotDefinitionResult
    {
        private StackedPlotDefinitionResult(PlotDefinitionKey key, StructureDimensionKey? firstCategory, StructureDimensionKey? lastCategory, SeriesKeyMap seriesKeyMap)
        {
            Key = key;
            FirstCategory = firstCategory;
            LastCategory = lastCategory;
            SeriesKeyMap = seriesKeyMap;
        }

        public StructureDimensionKey? FirstCategory { get; }
        public PlotDefinitionKey Key { get; }
        public StructureDimensionKey? LastCategory { get; }
        public SeriesKeyMap SeriesKeyMap { get; }

        internal static IPlotDefinitionResultBuilder CreateBuilder(PlotDefinitionKey key)
        {
            return new Builder(key);
        }

        private class Builder : IPlotDefinitionResultBuilder
        {
            /// <summary>
            /// The sentinel bounds make the first added category both the first and the last until
            /// later indices move them.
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

            private int _lastCategoryIndex;

            private StructureDimensionKey? _lastCategoryKey;

            private SeriesKeyMap _seriesKeyMap;

            /// <summary>
            /// Each call can move either bound. For example, indices 2, 0, 2 and 4 give category 0
            /// as first and category 4 as last. A repeated index never replaces a key already
            /// stored for that bound. All series pairs go into the shared map, where earlier
            /// mappings take precedence.
            /// </summary>
            public void Add(Category result, StructureDimensionKey categoryKey, IEnumerable<(int, SeriesKey)> seriesKeys)
            {
                var index = result.Index;
                if (index < _firstCategoryIndex)
                {
                    _firstCategoryIndex = index;
                    _firstCategoryKey = categoryKey;
                }
                if (index > _lastCategoryIndex)
                {
                    _lastCategoryIndex = index;
                    _lastCategoryKey = categoryKey;
                }

                foreach (var (seriesIndex, seriesKey) in seriesKeys)
                {
                    _seriesKeyMap.Add(seriesKey, seriesIndex);
                }
            }

            /// <summary>
            /// If nothing was added, both category keys are null and the series map is empty.
            /// </summary>
            public IPlotDefinitionResult ToResult() => new StackedPlotDefinitionResult(_key, _firstCategoryKey, _lastCategoryKey, _seriesKeyMap);
        }
    }
}
