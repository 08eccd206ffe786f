/*
 * Applies a label placement change by nesting a placement process for the command's target inside
 * a plot definition change process for the command's key, then running it.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;



namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [TrackMetric("3aa410d4-1635-4f53-be4d-997fce619e6f")]
    [VisualizeProgress]
    public sealed class SetLabelPlacementCommandHandler : ICommandHandler<SetLabelPlacementCommand, ICommandContext>
    {
        public void Execute(SetLabelPlacementCommand command, ICommandContext ctx)
        {
            // Differs from the Gantt placement handler in being keyed by a plot definition rather
            // than a page object.
            ctx.Run(
                new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
                    new SetLabelPlacementProcess(command.LabelPlacement, command.Target)));
        }
    }
}
