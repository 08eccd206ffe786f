/*
 * Replaces a chart page object's structure by running one ChangeChartStructureProcess with the
 * command's key and new structure.
 */
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeChartObjectStructureHistoryCommandHandler : IHistoryCommandHandler<ChangeChartObjectStructureHistoryCommand>
    {
        public void Execute(ChangeChartObjectStructureHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangeChartStructureProcess(command.PageObjectKey, command.NewStructure));
        }
    }
}
