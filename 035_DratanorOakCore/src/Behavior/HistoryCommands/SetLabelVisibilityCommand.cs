/*
 * Immutable request to show or hide labels for one customization target within one plot
 * definition, holding visibility as a bool.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using System;



namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetLabelVisibilityCommand
    {
        /// <summary>
        /// Only a null target is rejected; the flag and the plot definition key are stored as
        /// given.
        /// </summary>
        public SetLabelVisibilityCommand(bool labelVisible, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
        {
            LabelVisible = labelVisible;
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public bool LabelVisible { get; }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public IStaticCustomizationTarget Target { get; }
    }
}
