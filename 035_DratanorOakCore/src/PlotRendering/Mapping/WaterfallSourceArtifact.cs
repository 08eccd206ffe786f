using Dratanor.Elements;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Represents an artifact that renders the waterfall source (total bar).
/// </summary>
public sealed class WaterfallSourceArtifact : IRenderArtifact
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WaterfallSourceArtifact"/> class.
    /// </summary>
    /// <param name="interactionPointCalculator">The interaction point calculator used to render the artifact.</param>
    public WaterfallSourceArtifact(IWaterfallConnectorInteractionPointCalculator interactionPointCalculator)
    {
        // The artifact carries the calculator for whoever draws it; it has no geometry of its own.
        InteractionPointCalculator = interactionPointCalculator;
    }

    /// <inheritdoc />
    public object? Data => null;

    /// <summary>
    /// Gets the interaction point calculator used to render this artifact.
    /// </summary>
    public IWaterfallConnectorInteractionPointCalculator InteractionPointCalculator { get; }

    /// <inheritdoc />
    public int ZOrder => -1000;

    /// <inheritdoc />
    public void BuildHash(ArtifactHashBuilder builder)
    {
    }

    /// <inheritdoc />
    public Rectangle GetDrawBounds()
    {
        // Empty draw bounds, so this artifact adds nothing to measured drawing extents.
        return Rectangle.Empty;
    }
}
