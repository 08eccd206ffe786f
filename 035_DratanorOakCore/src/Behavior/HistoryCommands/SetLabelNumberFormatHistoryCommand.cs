/*
 * Carries a number format, a plot definition key and any number of customization targets, and
 * turns them into one change of that plot definition. The handler builds one number-format process
 * per target, merges them with CompositeProcess.Create, and runs the merged process once through
 * the context.
 */
using System;
using System.Linq;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetLabelNumberFormatHistoryCommand {

        /// <summary>
        /// Because the targets come in as a params array, an empty array passes the null check, and
        /// the handler then builds its composite from no processes.
        /// </summary>
        public SetLabelNumberFormatHistoryCommand(ICompositeNumberFormat numberFormat, PlotDefinitionKey plotDefinitionKey, params IStaticCustomizationTarget[] target) {
            NumberFormat = numberFormat ?? throw new ArgumentNullException(nameof(numberFormat));
            PlotDefinitionKey = plotDefinitionKey;
            Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        public ICompositeNumberFormat NumberFormat { get; }
        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget[] Target { get; }
    }

    public sealed class SetLabelNumberFormatHistoryCommandHandler : IHistoryCommandHandler<SetLabelNumberFormatHistoryCommand> {

        public void Execute(SetLabelNumberFormatHistoryCommand command, IHistoryCommandContext ctx) {
            // Pipe feeds the sequence of per-target processes to CompositeProcess.Create, so two
            // targets give one composite of two processes inside a single plot definition change.
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, command.Target
                .Select(x => new SetLabelNumberFormatProcess(command.NumberFormat, x))
                .Pipe(CompositeProcess.Create));

            ctx.Run(process);
        }

    }

}
