/*
 * Carries a number format value, the plot definition key to change and the label targets to apply
 * it to. It holds data only and makes no checks.
 */
using System.Collections.Immutable;

using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetLabelNumberFormatValueCommand(INumberFormatValue NumberFormatValue, PlotDefinitionKey PlotDefinitionKey, ImmutableArray<IStaticCustomizationTarget> Targets)
{
    /// <summary>
    /// Targets may be passed one by one or as an array.
    /// </summary>
    public static SetLabelNumberFormatValueCommand Create(INumberFormatValue numberFormatValue, PlotDefinitionKey plotDefinitionKey, params ImmutableArray<IStaticCustomizationTarget> target)
    {
        return new SetLabelNumberFormatValueCommand(numberFormatValue, plotDefinitionKey, target);
    }
}
