/*
 * Holds one category of a 100%-stacked chart, with the same fields as CategoryInternalResult. The
 * difference is that ToCategory builds a CategoryStacked100 instead of a plain Category, so the
 * chosen internal result class decides which category type the renderer receives.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    internal sealed class CategoryStacked100InternalResult : ICategoryInternalResult
    {
        public CategoryStacked100InternalResult(
            ISyntaxNodePath plotGroupSyntaxNodePath,
            StructureDimensionKey structureDimensionKey,
            int vectorDimensionIndex,
            int categoryIndex,
            ChartDataPointInternalResult[] dataPointResults,
            Thickness margin)
        {
            PlotGroupPath = plotGroupSyntaxNodePath;
            VectorDimensionIndex = vectorDimensionIndex;
            CategoryIndex = categoryIndex;
            DataPoints = dataPointResults;
            CategoryKey = structureDimensionKey;
            Margin = margin;
        }

        public int CategoryIndex { get; }
        public StructureDimensionKey CategoryKey { get; }
        public ChartDataPointInternalResult[] DataPoints { get; }
        public Thickness Margin { get; }
        public double MaxValue { get; }
        public double MinValue { get; }
        public ISyntaxNodePath PlotGroupPath { get; }
        public int VectorDimensionIndex { get; }

        /// <summary>
        /// The declared return type is Category, so a caller that needs CategoryStacked100 members
        /// must cast. Data points are converted in array order. The key, path and vector index stay
        /// behind.
        /// </summary>
        public Category ToCategory()
        {
            var dataPoints = DataPoints.Select(x => x.ToResult()).ToArray();
            return new CategoryStacked100(
                CategoryIndex,
                dataPoints,
                Margin);
        }
    }
}
