/*
 * Holds a color pointer, styling target and plot definition key for a series color change,
 * throwing on a null color or target.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetSeriesColorCommand(IColorPointer color, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
{
    public IColorPointer Color { get; } = color ?? throw new ArgumentNullException(nameof(color));
    /// <summary>
    /// The key alone gets no null check.
    /// </summary>
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
    public IStaticCustomizationTarget Target { get; } = target ?? throw new ArgumentNullException(nameof(target));
}
