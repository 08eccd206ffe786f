/*
 * Handles SetValueAxisTickmarkPositionCommand. It builds a tickmark position process for the axis
 * and wraps it in ChangePlotDefinitionWithAxisProcess, which is addressed by the value axis key
 * rather than by a plot definition key. The single resulting process is then run on the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("5BD558B7-1F86-4877-B1A7-2A98A947B8C9")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetValueAxisTickmarkPositionCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetValueAxisTickmarkPositionCommandHandler
    : ICommandHandler<SetValueAxisTickmarkPositionCommand, ICommandContext>
{
    public void Execute(SetValueAxisTickmarkPositionCommand command, ICommandContext ctx)
    {
        var change = new SetValueAxisTickmarkPositionProcess(command.TickmarkPosition, command.ValueAxisKey);

        // The axis key goes to both processes: the outer one is keyed by the axis, and the inner
        // one names the axis whose tickmarks change.
        var process = new ChangePlotDefinitionWithAxisProcess(command.ValueAxisKey, change);

        ctx.Run(process);
    }
}
