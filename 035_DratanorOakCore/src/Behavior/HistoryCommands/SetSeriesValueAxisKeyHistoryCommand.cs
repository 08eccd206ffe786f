/*
 * Moves one series, named by its value-source item key, onto a value axis named by key, within a
 * chart page object. The handler nests the axis-key process in ChangePageObjectProcess typed to
 * ChartObject and runs it through the history context.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {

    public sealed class SetSeriesValueAxisKeyHistoryCommand {

        /// <summary>
        /// No argument is null-checked, so all three keys are stored as given.
        /// </summary>
        public SetSeriesValueAxisKeyHistoryCommand(ValueAxisKey valueAxisKey, ValueSourceItemKey seriesKey, PageObjectKey pageObjectKey) {
            ValueAxisKey = valueAxisKey;
            SeriesKey = seriesKey;
            PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }
        public ValueSourceItemKey SeriesKey { get; }
        public ValueAxisKey ValueAxisKey { get; }
    }

    public sealed class SetSeriesValueAxisKeyHistoryCommandHandler : IHistoryCommandHandler<SetSeriesValueAxisKeyHistoryCommand> {

        public void Execute(SetSeriesValueAxisKeyHistoryCommand command, IHistoryCommandContext ctx) {
            var process = new ChangePageObjectProcess<ChartObject>(command.PageObjectKey,
                new SetSeriesValueAxisKeyProcess(command.ValueAxisKey, command.SeriesKey));

            ctx.Run(process);
        }
    }
}
