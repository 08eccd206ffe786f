/*
 * Wraps the connector interaction-point calculator in a render artifact and in a map element with
 * no size, so it can travel through the arrange map and rendering. The element has an empty
 * bounding box and no collision primitives, and Render yields only that one artifact.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class WaterfallSourceArtifact : IRenderArtifact
{
    public WaterfallSourceArtifact(WaterfallHorizontalConnectorInteractionPointCalculator interactionPointCalculator)
    {
        InteractionPointCalculator = interactionPointCalculator;
    }

    public WaterfallHorizontalConnectorInteractionPointCalculator InteractionPointCalculator { get; }

    public object? Data => null;

    /// <summary>
    /// Drawn below other artifacts, and adds nothing to the artifact hash.
    /// </summary>
    public int ZOrder => -1000;

    public void BuildHash(ArtifactHashBuilder builder)
    {
    }

    public Rectangle GetDrawBounds()
    {
        return Rectangle.Empty;
    }
}

public sealed class WaterfallSourceMapElement : IRenderableMapElement, ICollidablePlotElement
{
    private readonly WaterfallSourceArtifact _sourceArtifact;

    public WaterfallSourceMapElement(WaterfallSourceArtifact sourceArtifact)
    {
        _sourceArtifact = sourceArtifact;
    }

    public Rectangle BoundingBox => Rectangle.Empty;

    /// <inheritdoc />
    public IEnumerable<Rectangle> Primitives => Enumerable.Empty<Rectangle>();

    /// <summary>
    /// Equal only to the very same instance.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other)
    {
        return ReferenceEquals(this, other);
    }

    /// <inheritdoc />
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        yield return _sourceArtifact;
    }
}
