/*
 * Assigns a color key to one series, found by its value-source item key, inside one page object.
 * The handler wraps a color-key process in ChangePageObjectProcess typed to ChartObject and runs
 * it through the history context.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {

    public sealed class SetSeriesColorKeyHistoryCommand {

        public SetSeriesColorKeyHistoryCommand(IColorKey colorKey, ValueSourceItemKey seriesKey, PageObjectKey pageObjectKey) {
            SeriesKey = seriesKey;
            PageObjectKey = pageObjectKey;
            // The color key is the only argument checked for null, and both keys are stored as
            // given.
            ColorKey = colorKey ?? throw new ArgumentNullException(nameof(colorKey));
        }

        public IColorKey ColorKey { get; }
        public PageObjectKey PageObjectKey { get; }
        public ValueSourceItemKey SeriesKey { get; }
    }

    public sealed class SetSeriesColorKeyHistoryCommandHandler : IHistoryCommandHandler<SetSeriesColorKeyHistoryCommand> {

        public void Execute(SetSeriesColorKeyHistoryCommand command, IHistoryCommandContext ctx) {
            // The page object key picks the chart, and the series key travels with the inner
            // process.
            var process = new ChangePageObjectProcess<ChartObject>(command.PageObjectKey,
                new SetSeriesColorKeyProcess(command.SeriesKey, command.ColorKey));

            ctx.Run(process);
        }
    }

}
