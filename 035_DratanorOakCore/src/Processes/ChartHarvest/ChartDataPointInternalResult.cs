/*
 * Holds one harvested data point, meaning one series value in one category with its style,
 * optional label and identifying keys and indexes. ToResult converts it to the ChartDataPoint used
 * by rendering. The Category types call it when they build themselves.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    internal sealed class ChartDataPointInternalResult
    {
        public ChartDataPointInternalResult(
            ISyntaxNodePath seriesSyntaxNodePath,
            int vectorDimensionIndex,
            StructureDimensionKey categoryKey,
            SeriesKey seriesKey,
            int categoryIndex,
            int seriesIndex,
            double? dataPoint,
            IChartElementStyle style,
            Maybe<ChartLabel> label)
        {
            SeriesSyntaxNodePath = seriesSyntaxNodePath;
            VectorDimensionIndex = vectorDimensionIndex;
            CategoryKey = categoryKey;
            SeriesKey = seriesKey;
            CategoryIndex = categoryIndex;
            SeriesIndex = seriesIndex;
            // The value is nullable, and null is passed unchanged to ChartDataPoint.
            DataPoint = dataPoint;
            Label = label;
            // Style is the only argument checked, so a missing style fails here at construction
            // rather than later in ToResult.
            Style = style ?? throw new ArgumentNullException(nameof(style));
        }

        public int CategoryIndex { get; }
        public StructureDimensionKey CategoryKey { get; }
        public double? DataPoint { get; }
        public Maybe<ChartLabel> Label { get; }
        public int SeriesIndex { get; }
        public SeriesKey SeriesKey { get; }
        public ISyntaxNodePath SeriesSyntaxNodePath { get; }
        public IChartElementStyle Style { get; }
        public int VectorDimensionIndex { get; }

        /// <summary>
        /// Only the series path, category and series indexes, value, style and label are passed on.
        /// VectorDimensionIndex, CategoryKey and SeriesKey are not included in ChartDataPoint.
        /// </summary>
        public ChartDataPoint ToResult() => new ChartDataPoint(
            SeriesSyntaxNodePath,
            CategoryIndex,
            SeriesIndex,
            DataPoint,
            Style,
            Label);
    }
}
