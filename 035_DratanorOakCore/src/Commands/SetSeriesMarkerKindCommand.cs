/*
 * Holds a marker kind, styling target and plot definition key for the marker kind handler; the
 * constructor throws only on a null target, storing the other two as given.
 */
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetSeriesMarkerKindCommand(MarkerKind markerKind, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
{
    public MarkerKind MarkerKind { get; } = markerKind;
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
    public IStaticCustomizationTarget Target { get; } = target ?? throw new ArgumentNullException(nameof(target));
}
