/*
 * Applies a border thickness change by nesting a thickness process inside a plot definition change
 * process keyed by the command, then running it on the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("c740f2e3-43f2-4dbf-819a-b234ce71009b")]
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetSeriesBorderThicknessCommand, ICommandContext>))]
public sealed class SetSeriesBorderThicknessCommandHandler : ICommandHandler<SetSeriesBorderThicknessCommand, ICommandContext>
{
    /// <summary>
    /// The thickness is passed on unchanged; no range check happens in this handler.
    /// </summary>
    public void Execute(SetSeriesBorderThicknessCommand command, ICommandContext ctx) =>
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new Processes.PlotDefinitionProcesses.SetSeriesBorderThicknessProcess(command.Thickness, command.Target)));
}
