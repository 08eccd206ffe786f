/*
 * Carries the data for setting the number format of labels: a required composite number format,
 * the plot definition it belongs to, and the customization targets it applies to.
 */
namespace Dratanor.Oak.Core.Commands;

using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

using JetBrains.Annotations;

using System;
using System.Collections.Immutable;

[PublicAPI]
public sealed class SetLabelNumberFormatCommand
{
    /// <summary>
    /// Copies the params array into an immutable array, so calling with no targets gives an empty
    /// array.
    /// </summary>
    public static SetLabelNumberFormatCommand Create(ICompositeNumberFormat numberFormat, PlotDefinitionKey plotDefinitionKey, params IStaticCustomizationTarget[] target)
    {
        return new SetLabelNumberFormatCommand(numberFormat, plotDefinitionKey, [.. target]);
    }

    public SetLabelNumberFormatCommand(
        ICompositeNumberFormat numberFormat,
        PlotDefinitionKey plotDefinitionKey,
        ImmutableArray<IStaticCustomizationTarget> targets
    )
    {
        // A null format throws at construction. The targets are stored as given and are not
        // checked.
        NumberFormat = numberFormat ?? throw new ArgumentNullException(nameof(numberFormat));
        PlotDefinitionKey = plotDefinitionKey;
        Targets = targets;
    }

    public ICompositeNumberFormat NumberFormat { get; }

    public PlotDefinitionKey PlotDefinitionKey { get; }

    public ImmutableArray<IStaticCustomizationTarget> Targets { get; }
}
