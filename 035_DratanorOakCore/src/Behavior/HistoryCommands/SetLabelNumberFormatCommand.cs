/*
 * Immutable request to apply one composite number format to the labels of one or more
 * customization targets within a single plot definition.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetLabelNumberFormatCommand
    {
        /// <summary>
        /// Lets callers list targets inline; calling it with no targets yields an empty array, and
        /// the handler then builds a composite of no label processes.
        /// </summary>
        public static SetLabelNumberFormatCommand Create(ICompositeNumberFormat numberFormat,
            PlotDefinitionKey plotDefinitionKey, params IStaticCustomizationTarget[] target)
        {
            return new SetLabelNumberFormatCommand(numberFormat, plotDefinitionKey, target.ToImmutableArray());
        }

        /// <summary>
        /// Only the number format is null-checked; the key and the targets array are stored as
        /// passed.
        /// </summary>
        public SetLabelNumberFormatCommand(ICompositeNumberFormat numberFormat,
            PlotDefinitionKey plotDefinitionKey, ImmutableArray<IStaticCustomizationTarget> targets)
        {
            NumberFormat = numberFormat ?? throw new ArgumentNullException(nameof(numberFormat));
            PlotDefinitionKey = plotDefinitionKey;
            Targets = targets;
        }

        public ICompositeNumberFormat NumberFormat { get; }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public ImmutableArray<IStaticCustomizationTarget> Targets { get; }
    }
}
