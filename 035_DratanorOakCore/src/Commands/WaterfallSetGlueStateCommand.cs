/*
 * Turns the glue of one waterfall segment in a chart on or off. The handler looks up the chart's
 * computed result. It does nothing if there is no result or if the plot is not a waterfall plot.
 * Otherwise it adds the segment to, or removes it from, the disabled-glue set, builds a new chart
 * structure with that plot definition, and runs a process that sets the new structure on the
 * chart.
 */
using System.Runtime.CompilerServices;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record WaterfallSetGlueStateCommand(
	PageObjectKey PageObjectKey,
	WaterfallSegmentKey StackletKey,
	bool NewGlueState);

[VisualizeProgress]
[TrackMetric("A708CA9F-E576-40AB-A2AB-89B9E2371B5A")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<WaterfallSetGlueStateCommand, ICommandContext>))]
public sealed class WaterfallSetGlueStateCommandHandler : ICommandHandler<WaterfallSetGlueStateCommand, ICommandContext>
{
	private readonly IResultInspector _resultInspector;

	public WaterfallSetGlueStateCommandHandler(
		IResultInspector resultInspector)
	{
		_resultInspector = resultInspector;
	}

	public void Execute(WaterfallSetGlueStateCommand command, ICommandContext commandContext)
	{
		var result = _resultInspector.FindPageObjectResult<ChartObjectResult>(command.PageObjectKey);
		if (result is null)
		{
			return;
		}

		if (result.ChartObject.Structure.PlotDefinition is not WaterfallFlexPlotDefinition originalPlot)
		{
			return;
		}

		var newStructure = AdjustStructure(result, originalPlot, command.StackletKey, command.NewGlueState);

		commandContext.Run(
			new ChangePageObjectProcess<ChartObject>(
				command.PageObjectKey,
				new SetChartStructureProcess(newStructure)));
	}

	private static WaterfallFlexPlotDefinition
		AdjustGlueState(WaterfallSegmentKey stackletKey, bool newGlueState, WaterfallFlexPlotDefinition source)
	{
		var oldSet = source.DisabledGlue;
		// Glue on removes the key from the disabled set, and glue off adds it, so the set lists
		// only the segments that have no glue.
		var newSet = newGlueState ? oldSet.Remove(stackletKey) : oldSet.Add(stackletKey);

		return source.WithDisabledGlue(newSet);
	}

	private static ChartStructure AdjustStructure(ChartObjectResult result,
		WaterfallFlexPlotDefinition currentDefinition, WaterfallSegmentKey stackletKey, bool newGlueState)
	{
		var adjustedDefinition = AdjustGlueState(stackletKey, newGlueState, currentDefinition);
		// The adjusted plot is placed on the result's original structure, not on the chart
		// object's structure from which the plot was read.
		return result.Structure.Original.WithPlotDefinition(adjustedDefinition);
	}
}
