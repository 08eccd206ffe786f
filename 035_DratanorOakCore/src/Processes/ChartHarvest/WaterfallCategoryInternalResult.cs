/*
 * Holds the harvested data of one waterfall category, including its margin, offset and optional
 * negative and positive total labels. It converts that data into a WaterfallCategory through
 * ToCategory.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    internal sealed class WaterfallCategoryInternalResult : ICategoryInternalResult
    {
        /// <summary>
        /// Arguments are stored without null checks, and the data point array is kept as the given
        /// reference.
        /// </summary>
        public WaterfallCategoryInternalResult(
            ISyntaxNodePath plotGroupSyntaxNodePath,
            StructureDimensionKey structureDimensionKey,
            int vectorDimensionIndex,
            int categoryIndex,
            ChartDataPointInternalResult[] dataPointResults,
            Thickness margin,
            double offset,
            Maybe<ChartLabel> negativeChartLabel,
            Maybe<ChartLabel> positiveChartLabel)
        {
            PlotGroupPath = plotGroupSyntaxNodePath;
            VectorDimensionIndex = vectorDimensionIndex;
            CategoryIndex = categoryIndex;
            DataPoints = dataPointResults;
            CategoryKey = structureDimensionKey;
            Margin = margin;
            Offset = offset;
            NegativeTotalChartLabel = negativeChartLabel;
            PositiveTotalChartLabel = positiveChartLabel;
        }

        public int CategoryIndex { get; }
        public StructureDimensionKey CategoryKey { get; }

        public ChartDataPointInternalResult[] DataPoints { get; }

        public Thickness Margin { get; }

        public double MaxValue { get; }
        public double MinValue { get; }
        public Maybe<ChartLabel> NegativeTotalChartLabel { get; }

        public double Offset { get; }

        public ISyntaxNodePath PlotGroupPath { get; }

        public Maybe<ChartLabel> PositiveTotalChartLabel { get; }
        public int VectorDimensionIndex { get; }

        /// <summary>
        /// Each call converts every data point through ToResult into a new array, so repeated calls
        /// build fresh results. CategoryKey, PlotGroupPath and VectorDimensionIndex are not passed
        /// on to the WaterfallCategory.
        /// </summary>
        public Category ToCategory()
        {
            var dataPoints = DataPoints.Select(x => x.ToResult()).ToArray();

            return new WaterfallCategory(CategoryIndex, dataPoints, Margin, Offset, NegativeTotalChartLabel, PositiveTotalChartLabel);
        }
    }
}
