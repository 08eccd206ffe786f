/*
 * Immutable categorical plot data point holding a node path, optional value, category index, style
 * and label. ToLegacyPoint turns it into a ChartDataPoint and adds the series index the caller
 * passes in, since the point stores none of its own.
 */
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class PlotDataPointCategorical : IPlotDataPoint<CategoricalPlotSpaceDefinition>
    {
        public PlotDataPointCategorical(
            ISyntaxNodePath nodePath,
            double? dataPoint,
            int categoryIndex,
            IChartElementStyle style, 
            ChartLabel label)
        {
            NodePath = nodePath;
            // A null value stands for a missing point and is passed through to the legacy point as
            // is.
            DataPoint = dataPoint;
            CategoryIndex = categoryIndex;
            Style = style;
            Label = label;
        }
        
        public int CategoryIndex { get; }
        public double? DataPoint { get; }
        public ChartLabel Label { get; }
        public ISyntaxNodePath NodePath { get; }
        public IChartElementStyle Style { get; }

        public ChartDataPoint ToLegacyPoint(int seriesIndex)
        {
            return new ChartDataPoint(
                NodePath, 
                CategoryIndex,
                seriesIndex,
                DataPoint, 
                Style,
                Label);
        }
    }
}
