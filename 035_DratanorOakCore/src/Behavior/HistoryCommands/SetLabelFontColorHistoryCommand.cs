/*
 * Holds a label font color, the key of the plot definition to change, and the customization target
 * the color applies to.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System;
    using System.Windows.Media;

    using Modification.Modifiers;
    using Modification.Styling;

    public sealed class SetLabelFontColorHistoryCommand
    {
        public SetLabelFontColorHistoryCommand(Color color, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
        {
            this.Color = color;
            this.PlotDefinitionKey = plotDefinitionKey;
            // The target must not be null; otherwise the constructor throws ArgumentNullException.
            this.Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        public Color Color { get; }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public IStaticCustomizationTarget Target { get; }
    }
}
