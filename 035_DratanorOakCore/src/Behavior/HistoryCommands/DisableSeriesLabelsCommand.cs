/*
 * Defines a command that turns series labels off for one plot definition, and its handler. The
 * handler runs a plot definition change for that key, with a disable-labels process inside it.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class DisableSeriesLabelsCommand
    {
        public DisableSeriesLabelsCommand(PlotDefinitionKey plotDefinitionKey)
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
    [TrackMetricAttribute("41060997-3655-458c-affa-63992db54666")]
    public sealed class DisableSeriesLabelsCommandHandler : ICommandHandler<DisableSeriesLabelsCommand, ICommandContext>
    {
        public void Execute(DisableSeriesLabelsCommand command, ICommandContext ctx)
        {
            // The outer process finds the plot definition by key and applies the inner process to
            // it.
            ctx.Run(new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new DisableSeriesLabelsProcess()));
        }
    }
}
