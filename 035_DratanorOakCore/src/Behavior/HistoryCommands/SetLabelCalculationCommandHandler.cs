/*
 * Applies a label calculation change by nesting a calculation process for the command's target
 * inside a plot definition change process keyed by the command, then running it through the
 * context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;



namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [TrackMetric("{F4E10FF5-7710-4316-B25B-31D74C4CF348}")]
    [VisualizeProgress]
    public sealed class SetLabelCalculationCommandHandler : ICommandHandler<SetLabelCalculationCommand, ICommandContext>
    {
        public void Execute(SetLabelCalculationCommand command, ICommandContext commandContext)
        {
            // The same command object supplies all three values, so the key, calculation and
            // target always come from one request.
            commandContext.Run(
                new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
                    new SetLabelCalculationProcess(command.LabelCalculation, command.Target)));
        }
    }
}
