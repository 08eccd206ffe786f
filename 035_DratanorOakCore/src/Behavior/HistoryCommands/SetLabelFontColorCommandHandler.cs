/*
 * Applies a label font colour change: a colour process for the command's target is nested in a
 * plot definition change process for the command's key and run through the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;



namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [TrackMetric("DDF46604-2E1E-4955-B94E-8206930B23A3")]
    [VisualizeProgress]
    public sealed class SetLabelFontColorCommandHandler : ICommandHandler<SetLabelFontColorCommand, ICommandContext>
    {
        public void Execute(SetLabelFontColorCommand command, ICommandContext ctx)
        {
            // The colour pointer is handed on unchanged, so any theme lookup happens in the
            // process, not here.
            ctx.Run(
                new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
                    new SetLabelFontColorProcess(command.Color, command.Target)));
        }
    }
}
