/*
 * Immutable request to rotate labels of one customization target within a plot definition, holding
 * the rotation as a plain double.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetLabelRotationCommand
    {
        /// <summary>
        /// Rotation is stored with no range or unit check, so any double is passed on; only a null
        /// target throws.
        /// </summary>
        public SetLabelRotationCommand(double rotation, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
        {
            Rotation = rotation;
            PlotDefinitionKey = plotDefinitionKey;
            Target = target ?? throw new ArgumentNullException(nameof(target));
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public double Rotation { get; }

        public IStaticCustomizationTarget Target { get; }
    }
}
