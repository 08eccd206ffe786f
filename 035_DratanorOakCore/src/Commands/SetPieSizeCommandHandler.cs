/*
 * Applies a pie size change by running a plot-definition change process, typed to pie plot
 * definitions, that sets the requested size on the definition with the given key.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

[AutoRegister(LifestyleType.Scoped, registrationGroup: "CommandHandlers")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[TrackMetric("{9BC18879-75EC-4EB5-B2D4-777EE8342385}")]
public sealed class SetPieSizeCommandHandler : ICommandHandler<SetPieSizeCommand, ICommandContext>
{
    public void Execute(SetPieSizeCommand command, ICommandContext commandContext)
    {
        // Size is not checked here and goes straight to the size process.
        commandContext.Run(new ChangePlotDefinitionProcess<Chart.PiePlotDefinition>(command.PlotDefinitionKey, new SetPiePlotDefinitionSizeProcess(command.Size)));
    }
}
