/*
 * Holds a series line thickness, a customization target and a plot definition key. The handler
 * wraps a line-thickness process for the target in a change of the keyed plot definition and runs
 * it.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetSeriesLineThicknessHistoryCommand {

        public SetSeriesLineThicknessHistoryCommand(double thickness, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey) {
            // The thickness is stored without any range check, so zero or negative values pass
            // through to the process.
            Thickness = thickness;

            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }

        public double Thickness { get; }
    }



    public sealed class SetSeriesLineThicknessHistoryCommandHandler : IHistoryCommandHandler<SetSeriesLineThicknessHistoryCommand> {

        public void Execute(SetSeriesLineThicknessHistoryCommand command, IHistoryCommandContext ctx) {
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetSeriesLineThicknessProcess(command.Thickness, command.Target));

            ctx.Run(process);
        }

    }

}
