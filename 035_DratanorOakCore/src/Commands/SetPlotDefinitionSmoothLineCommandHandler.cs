/*
 * Applies a smooth-line toggle by running a plot-definition change process for the command's key,
 * with an inner process that sets the smooth-line flag.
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
[TrackMetric("c29315b7-6962-4a59-9853-2f4026154e58")]
public sealed class SetPlotDefinitionSmoothLineCommandHandler : ICommandHandler<SetPlotDefinitionSmoothLineCommand, ICommandContext>
{
    public void Execute(SetPlotDefinitionSmoothLineCommand command, ICommandContext ctx)
    {
        // Unlike the pie size handler, this change process is not typed to a particular kind of
        // plot definition.
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetPlotDefinitionSmoothLineProcess(command.UseSmoothLines)));
    }
}
