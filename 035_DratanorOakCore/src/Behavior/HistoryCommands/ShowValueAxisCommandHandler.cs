/*
 * Makes a value axis visible by running one plot definition process. The process sets the axis
 * line thickness to 0.75 and puts the labels outside on all sides. The command carries the axis
 * key and the plot definition key, and the handler builds and runs the process from them.
 */
using Dratanor.Analytics;
using Dratanor.History;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ShowValueAxisCommand
    {
        /// <summary>
        /// Plain holder with no argument checks; both keys are used as given.
        /// </summary>
        public ShowValueAxisCommand
        (
            ValueAxisKey valueAxisKey,
            PlotDefinitionKey plotDefinitionKey
        )
        {
            ValueAxisKey = valueAxisKey;
            PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey
        {
            get;
        }

        public ValueAxisKey ValueAxisKey
        {
            get;
        }
    }


    [VisualizeProgress]
    [TrackMetric("917d3f5a-c8eb-43a9-b2cf-ac430f148d7a")]
    public sealed class ShowValueAxisCommandHandler : ICommandHandler<ShowValueAxisCommand, ICommandContext>
    {
        public void Execute(ShowValueAxisCommand command, ICommandContext ctx)
        {
            // The values are fixed, not restored: the line becomes 0.75 thick and the labels go
            // outside on all sides, whatever they were before hiding. The hide handler uses the
            // same two targets with zero thickness and no label placement.
            var showValueAxisProcess =
                new ChangePlotDefinitionProcess
                (
                    command.PlotDefinitionKey,
                    Dratanor.Oak.Core.Processes.CompositeProcess.Create
                    (
                        new SetStaticLineThicknessProcess(0.75, new SingleValueAxisCustomizationTarget(command.ValueAxisKey)),
                        new SetLabelPlacementProcess(AxisLabelPlacementOutside.All, new ValueAxisLabelCustomizationTarget(command.ValueAxisKey))
                    )
                );

            ctx.Run( showValueAxisProcess );
        }
    }
}
