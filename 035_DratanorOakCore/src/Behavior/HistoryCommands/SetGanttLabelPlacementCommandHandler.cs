/*
 * Changes how labels are placed on one Gantt object. Execute nests a label placement process for
 * the command's target inside a page object change process typed to GanttObject, then runs the
 * pair through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Commands;



namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [TrackMetric("F2CEBE7D-7A8F-4FA1-AA05-6615DDF88181")]
    [VisualizeProgress]
    public sealed class SetGanttLabelPlacementCommandHandler : ICommandHandler<SetGanttLabelPlacementCommand, ICommandContext>
    {
        public void Execute(SetGanttLabelPlacementCommand command, ICommandContext ctx)
        {
            // The outer process is given the page object key, and the inner process carries the
            // placement and target, so the placement value and the object key travel separately.
            ctx.Run(
                new ChangePageObjectProcess<GanttObject>(command.PageObjectKey,
                    new SetGanttLabelPlacementProcess(command.LabelPlacement, command.Target)));
        }
    }
}
