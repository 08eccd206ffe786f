/*
 * Holds a marker size, styling target and plot definition key for its handler.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetSeriesMarkerSizeCommand(double size, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
{
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
    /// <summary>
    /// Any double is kept as given; no range check here.
    /// </summary>
    public double Size { get; } = size;
    public IStaticCustomizationTarget Target { get; } = target ?? throw new ArgumentNullException(nameof(target));
}
