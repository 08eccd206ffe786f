/*
 * Picks the plot builder for a plot syntax annotation by matching its runtime type. Every builder
 * receives the package and renderer, and those whose annotation carries a ChartDirection also
 * receive it. Any other annotation type throws NotSupportedException.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Processes.PlotHarvest.Builders;
using Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;

namespace Dratanor.Oak.Core.Processes.PlotHarvest;

public static class PlotBuilderFactory
{
	/// <summary>
	/// Switch arms are tried in order, so an annotation matching several patterns, such as a
	/// subclass of PlotSyntaxAnnotation, gets the first arm that fits. Type patterns never match
	/// null, so a null annotation also reaches the discard arm and throws.
	/// </summary>
	public static IPlotBuilder Create(IPlotSyntaxAnnotation plotSyntaxAnnotation, ISyntaxPackageResult package, SyntaxTreeRenderer renderer)
		=> plotSyntaxAnnotation switch
		{
			StackedPlotSyntaxAnnotation stacked => new StackedPlotBuilder(stacked.ChartDirection, package, renderer),
			PlotSyntaxAnnotation clustered => new ClusteredPlotBuilder(clustered.ChartDirection, package, renderer),

			WaterfallPlotSyntaxAnnotation => new WaterfallPlotBuilder(package, renderer),
			WaterfallFlexPlotSyntaxAnnotation => new WaterfallFlexPlotBuilder(package, renderer),

			Stacked100PlotSyntaxAnnotation stacked100 => new Stacked100PlotBuilder(stacked100.ChartDirection, package, renderer),
			PiePlotSyntaxAnnotation pie => new PiePlotBuilder(pie.ChartDirection, package, renderer),
			ScatterPlotSyntaxAnnotation => new ScatterPlotBuilder(package, renderer),
			GanttPlotAnnotation gantt => new GanttPlotBuilder(package, renderer),

			_ => throw new NotSupportedException()
		};
}
