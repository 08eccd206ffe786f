/*
 * Defines a command that turns series labels on for one plot definition, and its handler. The
 * handler runs a plot definition change for that key, with an enable-labels process inside it.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class EnableSeriesLabelsCommand
    {
        public EnableSeriesLabelsCommand(PlotDefinitionKey plotDefinitionKey)
        {
            this.PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }
    }

    /// <summary>
    /// The attributes mark this handler for progress display and metric tracking under the given
    /// identifier.
    /// </summary>
    [VisualizeProgress]
    [TrackMetricAttribute("ade53882-d784-4a0e-a447-01110f4b8195")]
    public sealed class EnableSeriesLabelsCommandHandler : ICommandHandler<EnableSeriesLabelsCommand, ICommandContext>
    {
        public void Execute(EnableSeriesLabelsCommand command, ICommandContext ctx)
        {
            // The outer process finds the plot definition by key and applies the enable process to
            // it.
            ctx.Run(new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new EnableSeriesLabelsProcess()));
        }
    }
}
