/*
 * Carries the output of PlotGroupBucket.ToResult: the plot builder's result plus optional primary
 * and secondary value axis visuals and an optional gridline visual. Each Maybe is empty when no
 * matching node was recorded, and the primary can be empty while the secondary is set.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
	public class PlotGroupBuilderResult
	{
		public PlotGroupBuilderResult(PlotBuilderResult plotBuilderResult, Maybe<IValueAxisVisual> primaryValueAxisVisual, Maybe<IValueAxisVisual> secondaryValueAxisVisual, Maybe<GridlineVisual> gridlineVisual)
		{
			PlotBuilderResult = plotBuilderResult;
			PrimaryValueAxisVisual = primaryValueAxisVisual;
			SecondaryValueAxisVisual = secondaryValueAxisVisual;
			GridlineVisual = gridlineVisual;
		}

		public Maybe<GridlineVisual> GridlineVisual { get; }

		public PlotBuilderResult PlotBuilderResult { get; }

		public Maybe<IValueAxisVisual> PrimaryValueAxisVisual { get; }

		public Maybe<IValueAxisVisual> SecondaryValueAxisVisual { get; }
	}
}
