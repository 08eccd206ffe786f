/*
 * Holds a media color, a customization target and a plot definition key as get-only values for a
 * static line color change, and rejects a null target at construction.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using MediaColor = System.Windows.Media.Color;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetStaticLineColorHistoryCommand {

        public SetStaticLineColorHistoryCommand(MediaColor color, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey) {
            // The color is a value type, so it needs no null check.
            Color = color;
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public MediaColor Color { get; }
        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }
    }

}
