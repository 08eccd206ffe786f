/*
 * Holds the result of harvesting a chart's plots: the vertical plots, the horizontal plots and one
 * result per plot definition, each kept as an immutable array that is set once in the constructor.
 */
using Dratanor.Oak.Core.PlotRendering;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes
{
    /// <summary>
    /// Represents a unique representation of a harvest.
    /// </summary>
    public class ChartHarvestResult
    {
        /// <summary>
        /// The arrays are stored exactly as passed. ImmutableArray is a struct, so a default
        /// (uninitialised) array is accepted here just like an empty one.
        /// </summary>
        public ChartHarvestResult(ImmutableArray<PlotVertical> verticalPlots,
            ImmutableArray<PlotHorizontal> horizontalPlots,
            ImmutableArray<IPlotDefinitionResult> plotDefinitionResults)
        {
            HorizontalPlots = horizontalPlots;
            VerticalPlots = verticalPlots;
            PlotDefinitionResults = plotDefinitionResults;
        }

        public ImmutableArray<PlotHorizontal> HorizontalPlots { get; }
        [Obsolete]
        public ImmutableArray<IPlotDefinitionResult> PlotDefinitionResults { get; }
        public ImmutableArray<PlotVertical> VerticalPlots { get; }
    }
}
