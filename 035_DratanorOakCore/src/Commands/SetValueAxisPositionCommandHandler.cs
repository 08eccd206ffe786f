/*
 * Handles SetValueAxisPositionCommand in two runs on the same context. First it changes the plot
 * definition by running a position process for the given axis. Then it repositions series labels
 * for that same plot definition.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("4712D8EF-A9D5-45BA-95AA-81ED5C59F7DF")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetValueAxisPositionCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetValueAxisPositionCommandHandler
    : ICommandHandler<SetValueAxisPositionCommand, ICommandContext>
{
    public void Execute(SetValueAxisPositionCommand command, ICommandContext ctx)
    {
        var process = new ChangePlotDefinitionProcess(
            command.PlotDefinitionKey,
            new SetValueAxisPositionProcess(command.ValueAxisKey, command.Position));

        ctx.Run(process);
        // This must run after the axis change so that label placement is computed against the
        // axis's new position. In the reverse order the labels would follow the old layout.
        ctx.Run(new RepositionSeriesLabelProcess(command.PlotDefinitionKey));
    }
}
