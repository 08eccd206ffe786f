using System.Collections.Immutable;

using Dratanor.Elements;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Mapping
{
    /// <summary>Map element for a single rendered bar (or bar segment) in a
    /// stacked/proportional/pareto multi-series chart.</summary>
    /// <param name="BarPoint">The bar-point geometry and appearance for this element.</param>
    /// <param name="AxisBreakVisuals">Break-line markers present in the element.</param>
    /// <param name="ChartDirection">The orientation of the parent chart.</param>
    /// <param name="OriginClipper">Clipper used to clip this bar against the zero/origin line.</param>
    public sealed record StackedBarSeriesMapElement(BarPoint BarPoint,
                                                    [RenderMember] ImmutableArray<AxisBreakVisual> AxisBreakVisuals,
                                                    [RenderMember] ChartDirection ChartDirection,
                                                    [RenderMember] IOriginClipper OriginClipper)
        : IRenderableMapElement, ICollidablePlotElement, IBreakableBarMapElement, ISeriesMapElement
    {
        /// <inheritdoc />
        public Rectangle BoundingBox => this.BarPoint.Bounds;

        /// <inheritdoc />
        public Rectangle Bounds => this.BarPoint.Bounds;

        /// <inheritdoc />
        public IEnumerable<Rectangle> Primitives
        {
            // Bar segments collide as their full bar rectangle, even where RenderClipped later
            // trims the drawn shape at the origin line.
            get { yield return Bounds; }
        }

        /// <inheritdoc />
        public ISyntaxNodePath? NodePath => this.BarPoint.NodeKey;

        /// <inheritdoc />
        public bool IsSame(ICollidablePlotElement other) => (object)this == other;

        /// <inheritdoc />
        public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
        {
            // The clipper receives unoffset bounds plus the offset separately, so clipping against
            // the origin line happens in plate coordinates before translation.
            IEnumerable<IRenderArtifact> artifacts = this.OriginClipper.RenderClipped(this.BarPoint.Bounds,
                                                                                      this.BarPoint.Style.ZOrder,
                                                                                      fill: this.BarPoint.Style.Fill,
                                                                                      border: this.BarPoint.Style.BorderThickness,
                                                                                      borderColor: this.BarPoint.Style.BorderColor,
                                                                                      offset: offset);
            // Artifacts are streamed lazily; RenderClipped runs only when the caller enumerates
            // the result, and again on each enumeration.
            foreach (IRenderArtifact artifact in artifacts)
                yield return artifact;
        }
    }
}
