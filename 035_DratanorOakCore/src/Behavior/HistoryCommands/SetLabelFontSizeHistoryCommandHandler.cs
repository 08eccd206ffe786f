/*
 * Turns a label font-size history command into a process that applies the new size to one target
 * inside the keyed plot definition, then runs it through the context.
 */
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetLabelFontSizeHistoryCommandHandler : IHistoryCommandHandler<SetLabelFontSizeHistoryCommand> {

        public void Execute(SetLabelFontSizeHistoryCommand command, IHistoryCommandContext ctx) {
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetLabelFontSizeProcess(command.Size, command.Target));

            ctx.Run(process);
        }

    }

}
