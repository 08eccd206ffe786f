/*
 * Holds a smooth-line flag and a plot definition key. Its handler runs a smooth-line process
 * inside a change of that plot definition.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetPlotDefinitionSmoothLineHistoryCommand {

        public SetPlotDefinitionSmoothLineHistoryCommand(bool useSmoothLines, PlotDefinitionKey plotDefinitionKey) {
            UseSmoothLines = useSmoothLines;
            PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public bool UseSmoothLines { get; }
    }

    public sealed class SetPlotDefinitionSmoothLineHistoryCommandHandler : IHistoryCommandHandler<SetPlotDefinitionSmoothLineHistoryCommand> {

        public void Execute(SetPlotDefinitionSmoothLineHistoryCommand command, IHistoryCommandContext ctx) {
            // Unlike the label and series commands, no customization target is passed here, and
            // the inner process receives only the flag.
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetPlotDefinitionSmoothLineProcess(command.UseSmoothLines));

            ctx.Run(process);
        }

    }

}
