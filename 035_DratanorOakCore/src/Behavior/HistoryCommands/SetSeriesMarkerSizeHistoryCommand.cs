/*
 * Holds a marker size, a customization target and a plot definition key. The handler runs a
 * marker-size process for that target inside a change of the keyed plot definition through the
 * history context.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetSeriesMarkerSizeHistoryCommand {

        public SetSeriesMarkerSizeHistoryCommand(double size, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey) {
            // Any double is accepted as the size, including zero or negative values, and only the
            // target is null-checked.
            Size = size;

            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }
        public double Size { get; }
        public IStaticCustomizationTarget Target { get; }
    }

    public sealed class SetSeriesMarkerSizeHistoryCommandHandler : IHistoryCommandHandler<SetSeriesMarkerSizeHistoryCommand> {

        public void Execute(SetSeriesMarkerSizeHistoryCommand command, IHistoryCommandContext ctx) {
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetSeriesMarkerSizeProcess(command.Size, command.Target));

            ctx.Run(process);
        }

    }

}
