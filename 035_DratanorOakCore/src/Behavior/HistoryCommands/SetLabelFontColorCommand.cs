/*
 * Immutable request to recolour label text for one customization target of a plot definition,
 * holding the colour as a theming colour pointer rather than a fixed colour value.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetLabelFontColorCommand
    {
        /// <summary>
        /// Null colour or target throws ArgumentNullException at construction; the plot definition
        /// key is taken as given, with no check.
        /// </summary>
        public SetLabelFontColorCommand(Theming.IColorPointer color, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
        {
            Color = color ?? throw new ArgumentNullException(nameof(color));
            PlotDefinitionKey = plotDefinitionKey;
            Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        public Theming.IColorPointer Color { get; }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public IStaticCustomizationTarget Target { get; }
    }
}
