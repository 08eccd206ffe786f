namespace Dratanor.Oak.Core.PlotRendering
{
    public record CategoryDumbbell(int Index, int CrossDimensionSpan, int ChartDirectionSpan, ChartDataPoint[] DataPoints, DumbbellConnectorDefinition Connector, Dratanor.Elements.Primitives.Thickness Margin) : Category(Index, CrossDimensionSpan, ChartDirectionSpan, DataPoints, Margin)
    {
        /// <summary>
        /// Always 0 whatever the index, so seriesIndex is never checked against DataPoints.
        /// </summary>
        public override double AggregateAtSeries(int seriesIndex)
        {
            // A dumbbell is one single point per category so no need to aggregate
            return 0;
        }
    }
}
