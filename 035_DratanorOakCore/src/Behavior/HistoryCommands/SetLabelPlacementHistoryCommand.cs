/*
 * Records a label placement, a customization target and a plot definition key, and rejects a null
 * placement or target at construction. Its handler wraps a placement process for that target in a
 * change of the keyed plot definition and runs it through the history context.
 */
using System;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetLabelPlacementHistoryCommand {

        public SetLabelPlacementHistoryCommand(ILabelPlacement labelPlacement, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey) {
            LabelPlacement = labelPlacement ?? throw new ArgumentNullException(nameof(labelPlacement));
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public ILabelPlacement LabelPlacement { get; }
        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }
    }

    public sealed class SetLabelPlacementHistoryCommandHandler : IHistoryCommandHandler<SetLabelPlacementHistoryCommand> {

        public void Execute(SetLabelPlacementHistoryCommand command, IHistoryCommandContext ctx) {
            // The outer process selects the plot definition by key, while the inner one carries
            // the placement and the single target to apply it to.
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetLabelPlacementProcess(command.LabelPlacement, command.Target));

            ctx.Run(process);
        }

    }

}
