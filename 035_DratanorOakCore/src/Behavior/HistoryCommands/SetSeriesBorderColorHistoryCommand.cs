/*
 * Records a WPF media color, a customization target and a plot definition key. Its handler applies
 * the color as the series border color for that target inside the keyed plot definition.
 */
using Dratanor.Oak.Core.Theming;
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using MediaColor = System.Windows.Media.Color;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetSeriesBorderColorHistoryCommand {

        public SetSeriesBorderColorHistoryCommand(MediaColor color, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey) {
            Color = color;
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public MediaColor Color { get; }
        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }
    }

    public sealed class SetSeriesBorderColorHistoryCommandHandler : IHistoryCommandHandler<SetSeriesBorderColorHistoryCommand> {

        public void Execute(SetSeriesBorderColorHistoryCommand command, IHistoryCommandContext ctx) {
            // The media color is split into its alpha, red, green and blue bytes and rebuilt as a
            // ColorPointer, so opaque red gives FromArgb(255, 255, 0, 0).
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetSeriesBorderColorProcess(ColorPointer.FromArgb(command.Color.A, command.Color.R, command.Color.G, command.Color.B), command.Target));

            ctx.Run(process);
        }

    }

}
