/*
 * Holds a legend sorting mode and the key of a page object. Its handler runs a sorting-mode
 * process against that page object through the history context.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {

    public sealed class SetLegendObjectSortingModeHistoryCommand {

        public SetLegendObjectSortingModeHistoryCommand(LegendSortingMode sortingMode, PageObjectKey pageObjectKey) {
            SortingMode = sortingMode;
            PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }
        public LegendSortingMode SortingMode { get; }
    }

    public sealed class SetLegendObjectSortingModeHistoryCommandHandler : IHistoryCommandHandler<SetLegendObjectSortingModeHistoryCommand> {

        public void Execute(SetLegendObjectSortingModeHistoryCommand command, IHistoryCommandContext ctx) {
            // The generic argument ChartLegendObject names the page object type the inner process
            // is meant to change, and the key picks which object.
            var process = new ChangePageObjectProcess<ChartLegendObject>(command.PageObjectKey,
                new SetLegendObjectSortingModeProcess(command.SortingMode));

            ctx.Run(process);
        }
    }
}
