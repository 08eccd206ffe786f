/*
 * Provides the segment labels toggle for one plot and picks its kind from the plot type. The four
 * line plot types get a line toggle. Stacked areas get an area series toggle, and clustered bars
 * and columns, with or without a line, get a clustered bar toggle. Every other type gets a plain
 * bar toggle, and so does a null type. The base class supplies Commands and keeps the toggle in
 * step with results.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

/// <summary>
/// The segment labels toggle of one plot, of the plot's kind (point labels on lines and areas), kept in step with the
/// chart's results.
/// </summary>
public sealed class ToolboxSeriesSegmentLabelPropertyVM : ToolboxPlotLabelPropertyVM<SeriesSegmentLabelToggleVM>, IToolboxSeriesSegmentLabelPropertyVM
{
	public ToolboxSeriesSegmentLabelPropertyVM(IResultInspector resultInspector, IPlotDefinitionInspector plotDefinitionInspector, IStatefulCommandHandlerContainer commands)
		: base(resultInspector, plotDefinitionInspector, commands)
	{
	}

	/// <summary>
	/// Cases are tried in order, so a type listed in one group never reaches a later one. A new
	/// plot type falls through to the bar toggle until it is added.
	/// </summary>
	protected override SeriesSegmentLabelToggleVM CreateToggle(PlotType? plotType, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey) => plotType switch
	{
		PlotType.LinePlot or PlotType.LinePlotVertical or PlotType.LinePlotIndexed or PlotType.LinePlotWithConfidence
			=> new LineSeriesSegmentLabelToggleVM(target, plotDefinitionKey, pageObjectKey, Commands),
		PlotType.StackedArea or PlotType.StackedAreaVertical or PlotType.Stacked100Area or PlotType.Stacked100AreaVertical
			=> new AreaSeriesLabelToggleVM(target, plotDefinitionKey, pageObjectKey, Commands),
		PlotType.ClusteredColumn or PlotType.ClusteredBar or PlotType.ClusteredColumnWithLine or PlotType.ClusteredBarWithLine
			=> new ClusteredBarSeriesSegmentLabelToggleVM(target, plotDefinitionKey, pageObjectKey, Commands),
		_ => new BarSeriesSegmentLabelToggleVM(target, plotDefinitionKey, pageObjectKey, Commands),
	};
}
