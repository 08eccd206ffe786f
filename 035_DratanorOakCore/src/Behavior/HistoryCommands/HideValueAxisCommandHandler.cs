/*
 * Hides one value axis of a plot definition by running a single process on it. The process sets
 * the axis line thickness to zero and sets the axis labels to no placement.
 */
using Dratanor.Analytics;
using Dratanor.History;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [VisualizeProgress]
    [TrackMetric("07d6ec9d-3678-4518-bb57-7a87650b4ed3")]
    public sealed class HideValueAxisCommandHandler : ICommandHandler<HideValueAxisCommand, ICommandContext>
    {
        public void Execute(HideValueAxisCommand command, ICommandContext ctx)
        {
            // Both changes are grouped into one composite process inside one plot definition
            // change. They therefore run as a single process applied to the plot definition the
            // command names.
            var hideValueAxisProcess =
                new ChangePlotDefinitionProcess
                (
                    command.PlotDefinitionKey,
                    Dratanor.Oak.Core.Processes.CompositeProcess.Create
                    (
                        new SetStaticLineThicknessProcess(0, new SingleValueAxisCustomizationTarget(command.ValueAxisKey)),
                        new SetLabelPlacementProcess(LabelPlacementNone.Instance, new ValueAxisLabelCustomizationTarget(command.ValueAxisKey))
                    )
                );

            ctx.Run( hideValueAxisProcess );
        }
    }
}
