/*
 * Holds a border thickness, a customization target and a plot definition key. The handler runs a
 * border-thickness process for that target inside a change of the keyed plot definition.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using MediaColor = System.Windows.Media.Color;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    /// <summary>
    /// The target must be non-null at construction, and the key is taken as given.
    /// </summary>
    public sealed class SetSeriesBorderThicknessHistoryCommand {

        public SetSeriesBorderThicknessHistoryCommand(double thickness, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey) {
            // The thickness is taken as any double, and zero, negative or NaN values are not
            // rejected here.
            Thickness = thickness;
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }
        public double Thickness { get; }
    }

    public sealed class SetSeriesBorderThicknessHistoryCommandHandler : IHistoryCommandHandler<SetSeriesBorderThicknessHistoryCommand> {

        public void Execute(SetSeriesBorderThicknessHistoryCommand command, IHistoryCommandContext ctx) {
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetSeriesBorderThicknessProcess(command.Thickness, command.Target));

            ctx.Run(process);
        }

    }

}
