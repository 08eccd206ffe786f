using Dratanor.Elements;
using Dratanor.Library.Geometry;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Represents a mapped element that has the source bar of a waterfall plot.
/// </summary>
public sealed class WaterfallSourceMapElement : IRenderableMapElement, ICollidablePlotElement
{
    /// <summary>
    /// The same artifact instance is yielded on every Render call.
    /// </summary>
    private readonly WaterfallSourceArtifact _sourceArtifact;

    /// <summary>
    /// Initializes a new instance of the <see cref="WaterfallSourceMapElement"/> class.
    /// </summary>
    /// <param name="sourceArtifact">The artifact that represents the source bar to be rendered.</param>
    public WaterfallSourceMapElement(WaterfallSourceArtifact sourceArtifact)
    {
        _sourceArtifact = sourceArtifact;
    }

    /// <inheritdoc />
    public Rectangle BoundingBox => Bounds;

    /// <inheritdoc />
    public IEnumerable<Rectangle> Primitives => [Bounds];

    /// <inheritdoc />
    public Rectangle Bounds => new(0, 0, 0, 0);

    /// <inheritdoc />
    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(this, other);

    /// <inheritdoc />
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Render ignores offset and clipBounds; the artifact is passed through unchanged.
        yield return _sourceArtifact;
    }
}
