/*
 * Holds the marker color pointer, styling target and plot definition key; it matches the series
 * color command field for field, throwing on a null color or target.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetSeriesMarkerColorCommand(IColorPointer color, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
{
    public IColorPointer Color { get; } = color ?? throw new ArgumentNullException(nameof(color));
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
    public IStaticCustomizationTarget Target { get; } = target ?? throw new ArgumentNullException(nameof(target));
}
