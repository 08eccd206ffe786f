/*
 * Turns a request to change a radar plot's start angle into a plot-definition change. The handler
 * wraps a SetRadarStartAngleProcess in a ChangePlotDefinitionProcess aimed at the given key and
 * runs it through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// StartAngleSteps goes to the inner process unchanged, and no range check is made here.
/// </summary>
public sealed record SetRadarStartAngleCommand(
	int StartAngleSteps,
	Modification.Modifiers.PlotDefinitionKey PlotDefinitionKey);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetRadarStartAngleCommand, ICommandContext>), false, "CommandHandlers", null)]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[TrackMetric("9C4F2A81-7D3E-4B56-A0F8-1E6D3B9C24A7")]
public sealed class SetRadarStartAngleCommandHandler : ICommandHandler<SetRadarStartAngleCommand, ICommandContext>
{
	public void Execute(SetRadarStartAngleCommand command, ICommandContext ctx)
	{
		ctx.Run(new ChangePlotDefinitionProcess(
			command.PlotDefinitionKey,
			new SetRadarStartAngleProcess(command.StartAngleSteps)));
	}
}
