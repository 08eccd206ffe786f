/*
 * Holds a label rotation angle, a plot definition key and a customization target. Its handler
 * applies the rotation to that target within the keyed plot definition through the history
 * context.
 */
using System;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetLabelRotationHistoryCommand {

        public SetLabelRotationHistoryCommand(double rotation, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target) {
            // Any double is accepted as the rotation, including negative or NaN values, because no
            // range check happens here.
            Rotation = rotation;
            PlotDefinitionKey = plotDefinitionKey;
            Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }
        public double Rotation { get; }
        public IStaticCustomizationTarget Target { get; }
    }

    public sealed class SetLabelRotationHistoryCommandHandler : IHistoryCommandHandler<SetLabelRotationHistoryCommand> {

        public void Execute(SetLabelRotationHistoryCommand command, IHistoryCommandContext ctx) {
            // The rotation process is nested in ChangePlotDefinitionProcess, so the change is
            // scoped to one plot definition.
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetLabelRotationProcess(command.Rotation, command.Target));

            ctx.Run(process);
        }

    }

}
