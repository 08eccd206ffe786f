/*
 * Applies a major tick change through the history context. It runs a ChangePageObjectProcess typed
 * to ChartObject, which applies a SetValueCategoryAxisMajorTickProcess with the command's value to
 * the page object that has the command's key.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetValueCategoryAxisMajorTickHistoryCommandHandler : IHistoryCommandHandler<SetValueCategoryAxisMajorTickHistoryCommand>
    {
        public void Execute(SetValueCategoryAxisMajorTickHistoryCommand command, IHistoryCommandContext ctx)
        {
            var process = new ChangePageObjectProcess<ChartObject>(command.PageObjectKey,
                new SetValueCategoryAxisMajorTickProcess(command.MajorTick));

            ctx.Run(process);
        }
    }
}
