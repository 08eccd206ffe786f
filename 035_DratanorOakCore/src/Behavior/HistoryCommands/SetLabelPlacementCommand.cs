/*
 * Immutable request to set where a label is placed for one customization target of a plot
 * definition, holding the placement as a label placement object.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using System;



namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetLabelPlacementCommand
    {
        /// <summary>
        /// Null placement or target throws ArgumentNullException; the plot definition key is stored
        /// without any check.
        /// </summary>
        public SetLabelPlacementCommand(ILabelPlacement labelPlacement, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
        {
            LabelPlacement = labelPlacement ?? throw new ArgumentNullException(nameof(labelPlacement));
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public ILabelPlacement LabelPlacement { get; }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public IStaticCustomizationTarget Target { get; }
    }
}
