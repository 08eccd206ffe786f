/*
 * Holds one category of a stacked chart with its data points, margin and two optional total
 * labels, one for the negative stack and one for the positive stack. ToCategory turns it into a
 * CategoryStacked that carries both labels on to rendering. The labels are wrapped in Maybe, so
 * either side can be absent without null checks.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    internal sealed class CategoryStackedInternalResult : ICategoryInternalResult
    {
        /// <summary>
        /// The negative label parameter comes before the positive one. Both have the same type, so
        /// swapping the arguments compiles and silently exchanges the labels.
        /// </summary>
        public CategoryStackedInternalResult(
            ISyntaxNodePath plotGroupPath,
            StructureDimensionKey structureDimensionKey,
            int vectorDimensionIndex,
            int categoryIndex,
            ChartDataPointInternalResult[] dataPointResults,
            Thickness margin,
            Maybe<ChartLabel> negativeChartLabel,
            Maybe<ChartLabel> positiveChartLabel)
        {
            PlotGroupPath = plotGroupPath;
            CategoryIndex = categoryIndex;
            DataPoints = dataPointResults;
            CategoryKey = structureDimensionKey;
            Margin = margin;
            NegativeTotalChartLabel = negativeChartLabel;
            PositiveTotalChartLabel = positiveChartLabel;
            VectorDimensionIndex = vectorDimensionIndex;
        }

        public int CategoryIndex { get; }
        public StructureDimensionKey CategoryKey { get; }
        public ChartDataPointInternalResult[] DataPoints { get; }
        public Thickness Margin { get; }
        public double MaxValue { get; }
        public double MinValue { get; }
        public Maybe<ChartLabel> NegativeTotalChartLabel { get; }
        public ISyntaxNodePath PlotGroupPath { get; }
        public Maybe<ChartLabel> PositiveTotalChartLabel { get; }
        public int VectorDimensionIndex { get; }

        public Category ToCategory()
        {
            var dps = DataPoints.Select(x => x.ToResult()).ToArray();
            // The argument order is index, points, negative label, positive label, then margin,
            // which differs from this constructor's order. CategoryKey, PlotGroupPath and
            // VectorDimensionIndex are not passed on.
            return new CategoryStacked(
           CategoryIndex,
                dps,
                NegativeTotalChartLabel,
                PositiveTotalChartLabel,
                Margin);
        }
    }
}
