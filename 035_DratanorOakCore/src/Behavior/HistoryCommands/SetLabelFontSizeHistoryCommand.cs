/*
 * Holds a label font size, the key of the plot definition to change, and the customization target
 * the size applies to.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System;

    using Modification.Modifiers;
    using Modification.Styling;

    public sealed class SetLabelFontSizeHistoryCommand
    {
        public SetLabelFontSizeHistoryCommand(double size, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
        {
            this.Size = size;
            this.PlotDefinitionKey = plotDefinitionKey;
            // A null target throws ArgumentNullException; the size itself is not checked.
            this.Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public double Size { get; }

        public IStaticCustomizationTarget Target { get; }
    }
}
