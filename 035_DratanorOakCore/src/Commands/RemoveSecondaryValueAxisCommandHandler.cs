/*
 * Removes the secondary value axis from one plot definition by wrapping a
 * RemoveSecondaryValueAxisProcess in a ChangePlotDefinitionProcess for the command's key and
 * running it through the command context; the handler is marked as needing the Restructure license
 * capability.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[TrackMetric("07d6ec9d-3678-4518-bb57-7a87650b4ed3")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<RemoveSecondaryValueAxisCommand, ICommandContext>))]
public sealed class RemoveSecondaryValueAxisCommandHandler :
        ICommandHandler<RemoveSecondaryValueAxisCommand, ICommandContext>
{
    /// <summary>
    /// The inner process does the removal, and the outer process aims it at the plot definition
    /// given by command.PlotDefinitionKey.
    /// </summary>
    public void Execute(RemoveSecondaryValueAxisCommand command, ICommandContext ctx)
    {
        //Remove SecondaryValueAxis By PlotDefinitionKey
		var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
				new RemoveSecondaryValueAxisProcess());
		ctx.Run(process);
    }
}
