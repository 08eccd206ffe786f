/*
 * Moves a value axis in an undoable step. A SetValueAxisPositionProcess for the axis key and
 * position is wrapped, via Pipe, in a ChangePlotDefinitionProcess for the command's plot
 * definition key, and the outer process runs through the history context.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using Dratanor.Foundation;
    using Dratanor.Library.Functional;
    using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;


    public sealed class SetValueAxisPositionHistoryCommandHandler
        : IHistoryCommandHandler<SetValueAxisPositionHistoryCommand>
    {
        public void Execute(
            SetValueAxisPositionHistoryCommand command,
            IHistoryCommandContext ctx)
        {
            var innerProcess = new SetValueAxisPositionProcess(
                command.ValueAxisKey,
                command.Position);

            var outerProcess = innerProcess.Pipe(x
                => new ChangePlotDefinitionProcess(command.PlotDefinitionKey, x));

            ctx.Run(outerProcess);
        }
    }
}
