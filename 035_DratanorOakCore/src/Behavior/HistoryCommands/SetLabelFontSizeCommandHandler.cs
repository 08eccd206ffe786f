/*
 * Applies a label font size change by nesting a size process for the command's target inside a
 * plot definition change process and running it through the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [TrackMetric("e887ff82-a41f-44e3-9ca6-71192f607e10")]
    [VisualizeProgress]
    public sealed class SetLabelFontSizeCommandHandler : ICommandHandler<SetLabelFontSizeCommand, ICommandContext>
    {
        public void Execute(SetLabelFontSizeCommand command, ICommandContext ctx)
        {
            // The size value passes through untouched; any limits on it are left to the size
            // process.
            ctx.Run(
                new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
                    new SetLabelFontSizeProcess(command.Size, command.Target)));
        }
    }
}
