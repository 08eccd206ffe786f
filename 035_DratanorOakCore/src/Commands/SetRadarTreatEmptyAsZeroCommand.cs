/*
 * Sets whether a radar plot treats empty values as zero. The handler nests a
 * SetRadarTreatEmptyAsZeroProcess inside a ChangePlotDefinitionProcess for the given plot
 * definition key and runs that pair through the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
namespace Dratanor.Oak.Core.Commands;

public sealed record SetRadarTreatEmptyAsZeroCommand(
	bool TreatEmptyAsZero,
	Modification.Modifiers.PlotDefinitionKey PlotDefinitionKey);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetRadarTreatEmptyAsZeroCommand, ICommandContext>), false, "CommandHandlers", null)]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[TrackMetric("3B7E1D02-6C48-4A9F-B15E-2D9A7C4E8F03")]
public sealed class SetRadarTreatEmptyAsZeroCommandHandler : ICommandHandler<SetRadarTreatEmptyAsZeroCommand, ICommandContext>
{
	public void Execute(SetRadarTreatEmptyAsZeroCommand command, ICommandContext ctx)
	{
		// The flag is handed on as is; the plot definition it applies to comes only from
		// PlotDefinitionKey.
		ctx.Run(new ChangePlotDefinitionProcess(
			command.PlotDefinitionKey,
			new SetRadarTreatEmptyAsZeroProcess(command.TreatEmptyAsZero)));
	}
}
