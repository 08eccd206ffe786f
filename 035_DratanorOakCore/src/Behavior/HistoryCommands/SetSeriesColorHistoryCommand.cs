/*
 * Records a media color, a customization target and a plot definition key. Its handler sets that
 * color as the static fill of the target within the keyed plot definition.
 */
using Dratanor.Oak.Core.Theming;
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using MediaColor = System.Windows.Media.Color;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetSeriesColorHistoryCommand {

        public SetSeriesColorHistoryCommand(MediaColor color, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey) {
            Color = color;
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public MediaColor Color { get; }
        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }
    }

    public sealed class SetSeriesColorHistoryCommandHandler : IHistoryCommandHandler<SetSeriesColorHistoryCommand> {

        public void Execute(SetSeriesColorHistoryCommand command, IHistoryCommandContext ctx) {
            // The fill goes through SetStaticFillColorProcess, the same process the marker color
            // command uses. The color is rebuilt as a ColorPointer from its A, R, G and B bytes,
            // so half-transparent blue becomes FromArgb(128, 0, 0, 255).
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetStaticFillColorProcess(ColorPointer.FromArgb(command.Color.A, command.Color.R, command.Color.G, command.Color.B), command.Target));

            ctx.Run(process);
        }

    }

}
