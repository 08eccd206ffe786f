/*
 * Changes how a radar plot labels its value axis. The handler passes the chosen
 * RadarValueAxisLabelMode to a SetRadarValueAxisLabelModeProcess and runs it inside a
 * ChangePlotDefinitionProcess keyed by the command's plot definition.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
namespace Dratanor.Oak.Core.Commands;

public sealed record SetRadarValueAxisLabelModeCommand(
	Chart.RadarValueAxisLabelMode ValueAxisLabelMode,
	Modification.Modifiers.PlotDefinitionKey PlotDefinitionKey);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetRadarValueAxisLabelModeCommand, ICommandContext>), false, "CommandHandlers", null)]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[TrackMetric("7F2C9A14-3E5B-4D68-9C21-8A0F5B6E12D4")]
public sealed class SetRadarValueAxisLabelModeCommandHandler : ICommandHandler<SetRadarValueAxisLabelModeCommand, ICommandContext>
{
	/// <summary>
	/// The handler does no work of its own, since all checks and the change itself happen inside
	/// the processes run by the context.
	/// </summary>
	public void Execute(SetRadarValueAxisLabelModeCommand command, ICommandContext ctx)
	{
		ctx.Run(new ChangePlotDefinitionProcess(
			command.PlotDefinitionKey,
			new SetRadarValueAxisLabelModeProcess(command.ValueAxisLabelMode)));
	}
}
