/*
 * Marks a pie with invalid data by drawing an unfilled ellipse inside Bounds, with a fixed outline
 * colour and width 1, at z-order 0. Bounds serves as both its bounding box and its only collision
 * primitive.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public record PieInvalidDataMapElement(Rectangle Bounds) : IRenderableMapElement
{
    public Rectangle BoundingBox => Bounds;

    public IEnumerable<Rectangle> Primitives => GetPrimitives();

    /// <summary>
    /// Uses record value equality, so elements with equal Bounds count as the same.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => other is PieInvalidDataMapElement element && element == this;
    
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        Color outline = Color.FromRgb(113, 128, 150);
        yield return new EllipseArtifact(
            Bounds.Offset(offset),
            0,
            new SolidColorBrush(Colors.Transparent), 
            Pen.Create(outline, 1));
    }

    private IEnumerable<Rectangle> GetPrimitives()
    {
        yield return Bounds;
    }
}
