/*
 * Records a media color, a customization target and a plot definition key for a series marker. Its
 * handler runs a static fill color process for that target within the keyed plot definition.
 */
using Dratanor.Oak.Core.Theming;
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using MediaColor = System.Windows.Media.Color;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetSeriesMarkerColorHistoryCommand {

        public SetSeriesMarkerColorHistoryCommand(MediaColor color, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey) {
            Color = color;
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public MediaColor Color { get; }
        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }
    }

    public sealed class SetSeriesMarkerColorHistoryCommandHandler : IHistoryCommandHandler<SetSeriesMarkerColorHistoryCommand> {

        public void Execute(SetSeriesMarkerColorHistoryCommand command, IHistoryCommandContext ctx) {
            // This builds the same SetStaticFillColorProcess as the series color command, and only
            // the target passed in differs between the two. The color becomes a ColorPointer from
            // its A, R, G and B bytes.
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetStaticFillColorProcess(ColorPointer.FromArgb(command.Color.A, command.Color.R, command.Color.G, command.Color.B), command.Target));

            ctx.Run(process);
        }

    }

}
