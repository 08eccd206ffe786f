/*
 * Applies a radar category inversion by running a plot-definition change process for the command's
 * key, with an inner process that applies the Inverted flag.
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
[TrackMetric("5F4572FB-F7F2-433E-9684-4742CA703370")]
public sealed class SetRadarCategoryInversionCommandHandler : ICommandHandler<SetRadarCategoryInversionCommand, ICommandContext>
{
    public void Execute(SetRadarCategoryInversionCommand command, ICommandContext ctx)
    {
        // Like the smooth-line handler, this change process is not typed to a kind of plot
        // definition, unlike the pie size handler's.
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetRadarCategoryInversionProcess(command.Inverted)));
    }
}
