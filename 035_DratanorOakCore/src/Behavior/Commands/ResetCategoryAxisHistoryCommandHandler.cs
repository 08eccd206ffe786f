/*
 * Resets the category axis of one plot definition in an undoable step: a ResetCategoryAxisProcess
 * is wrapped, via Pipe, in a ChangePlotDefinitionProcess for the command's key, and the wrapped
 * process runs through the history context.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using Dratanor.Foundation;
    using Dratanor.Library.Functional;
    using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;


    public sealed class ResetCategoryAxisHistoryCommandHandler
        : IHistoryCommandHandler<ResetCategoryAxisHistoryCommand>
    {
        public void Execute(
            ResetCategoryAxisHistoryCommand command,
            IHistoryCommandContext ctx)
        {
            var innerProcess = new ResetCategoryAxisProcess();

            var outerProcess = innerProcess.Pipe(x
                => new ChangePlotDefinitionProcess(command.PlotDefinitionKey, x));

            ctx.Run(outerProcess);
        }
    }
}
