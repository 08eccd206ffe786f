/*
 * Holds the harvested data points of one unstacked category, together with its key, index, plot
 * group path and margin. ToCategory converts it into a plain Category for rendering.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    internal class CategoryInternalResult : ICategoryInternalResult
    {
        public CategoryInternalResult(
            ISyntaxNodePath plotGroupPath,
            StructureDimensionKey structureDimensionKey,
            int vectorDimensionIndex,
            int categoryIndex,
            ChartDataPointInternalResult[] dataPointResults,
            Thickness margin)
        {
            Margin = margin;
            PlotGroupPath = plotGroupPath;
            CategoryKey = structureDimensionKey;
            VectorDimensionIndex = vectorDimensionIndex;
            CategoryIndex = categoryIndex;
            DataPoints = dataPointResults;
        }

        public int CategoryIndex { get; }
        public StructureDimensionKey CategoryKey { get; }
        public ChartDataPointInternalResult[] DataPoints { get; }
        public Thickness Margin { get; }
        public ISyntaxNodePath PlotGroupPath { get; }
        public int VectorDimensionIndex { get; }

        /// <summary>
        /// Converts each data point through ToResult, keeping array order, and builds new arrays on
        /// every call. CategoryKey, PlotGroupPath and VectorDimensionIndex are not passed to the
        /// Category. An empty DataPoints array gives a Category with no points.
        /// </summary>
        public Category ToCategory()
        {
            var dps = DataPoints.Select(x => x.ToResult()).ToArray();
            return new Category(
                CategoryIndex,
                dps,
                Margin);
        }
    }
}
