using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Artifacts = Dratanor.Elements.Artifacts;
namespace Dratanor.Oak.Core.PlotRendering.Mapping {
    /// <summary>
    /// RENDERABLE: bracket area shading
    /// The shading are separated elements so that shading can be rendered below the bracket line
    /// </summary>
    public sealed record GanttBracketShadeMapElement(Rectangle Bounds, GanttPlotBracket Bracket, GanttPlotBracketShade Shade) : IRenderableMapElement {
        public Rectangle BoundingBox => Bounds;

        public IEnumerable<Rectangle> Primitives {
            get {
                yield return BoundingBox;
            }
        }

        /// <summary>
        /// Identity follows the Shade value, so two shades of one bracket are distinct elements.
        /// </summary>
        public bool IsSame(ICollidablePlotElement other) => (other is GanttBracketShadeMapElement a) && a.Shade.Equals(Shade);

        public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds) {
            // Shading is a plain filled rectangle over the whole Bounds, shifted by the offset.
            yield return new Artifacts.RectangleArtifact(Bounds.Offset(offset), 1, Shade.Style.Brush, Dratanor.Elements.Primitives.Pen.None);
        }
    }
}
