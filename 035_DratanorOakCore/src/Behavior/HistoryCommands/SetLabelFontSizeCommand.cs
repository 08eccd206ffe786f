/*
 * Immutable request to set the label font size for one customization target of a plot definition,
 * holding the size as a plain double.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using System;



namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetLabelFontSizeCommand
    {
        /// <summary>
        /// Size is stored with no range check, so zero, negative or NaN values reach the process as
        /// given; only a null target is rejected.
        /// </summary>
        public SetLabelFontSizeCommand(double size, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
        {
            Size = size;
            PlotDefinitionKey = plotDefinitionKey;
            Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public double Size { get; }

        public IStaticCustomizationTarget Target { get; }
    }
}
