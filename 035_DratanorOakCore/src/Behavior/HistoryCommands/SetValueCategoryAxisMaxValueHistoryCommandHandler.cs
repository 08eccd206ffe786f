/*
 * Applies a maximum value change through the history context. It runs a ChangePageObjectProcess
 * typed to ChartObject, which applies a SetValueCategoryAxisMaxValueProcess with the command's
 * value to the page object that has the command's key.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetValueCategoryAxisMaxValueHistoryCommandHandler :
        IHistoryCommandHandler<SetValueCategoryAxisMaxValueHistoryCommand>
    {
        public void Execute(SetValueCategoryAxisMaxValueHistoryCommand command, IHistoryCommandContext ctx)
        {
            var process = new ChangePageObjectProcess<ChartObject>(command.PageObjectKey,
                new SetValueCategoryAxisMaxValueProcess(command.Value));

            ctx.Run(process);
        }
    }
}
