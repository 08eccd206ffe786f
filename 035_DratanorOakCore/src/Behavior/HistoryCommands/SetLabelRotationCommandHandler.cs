/*
 * Applies a label rotation change by nesting a rotation process for the command's target inside a
 * plot definition change process and running it through the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;



namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [TrackMetric("7168f9f9-89ce-416e-9699-4e850533755d")]
    [VisualizeProgress]
    public sealed class SetLabelRotationCommandHandler : ICommandHandler<SetLabelRotationCommand, ICommandContext>
    {
        public void Execute(SetLabelRotationCommand command, ICommandContext ctx)
        {
            // The rotation value is handed on unchanged, so any normalising of angles is left to
            // the rotation process.
            ctx.Run(
                new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
                    new SetLabelRotationProcess(command.Rotation, command.Target)));
        }
    }
}
