/*
 * Places a rectangular auxiliary shape and draws it as a rectangle with a transparent fill and no
 * outline. Two factory methods share one sizing rule: one puts the rectangle's top-left at a
 * point, the other centres it on a point and clamps it into a space. It also finds the edge
 * midpoint nearest to a point, and it defines two kinds of identity: full equality on shape and
 * bounds, and sameness by node path.
 */
using Vector = Dratanor.Library.Geometry.Vector;
using Grunt.Chromatics;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using System.Numerics;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;

public class RectangleAuxiliaryShapeMapElement : IRenderableMapElement, ICollidablePlotElement
{
    public RectanglePlotAuxiliaryShape AuxiliaryShape { get; }

    public Rectangle BoundingBox => Bounds;
    public Rectangle Bounds { get; }
    
    public IEnumerable<Rectangle> Primitives => [ Bounds ];

    /// <summary>
    /// Sizing: a fixed mode uses its width and height, and auto width takes the whole content size.
    /// Auto height keeps the mode's width with the content's height. Any other case, including an
    /// auto mode without content, uses the default size.
    /// </summary>
    public static RectangleAuxiliaryShapeMapElement Create(Vector2 topLeftPosition,
        RectanglePlotAuxiliaryShape auxiliaryShape)
    {
        var size = auxiliaryShape.SizeMode switch
        {
            FixedSizeMode fixedSizeMode => new Size(fixedSizeMode.Width, fixedSizeMode.Height),
            AutoWidthSizeMode when auxiliaryShape.Content.HasContent() => auxiliaryShape.Content.ShapeSize,
            AutoHeightSizeMode autoHeightSizeMode when auxiliaryShape.Content.HasContent() => new Size(
                autoHeightSizeMode.Width, auxiliaryShape.Content.ShapeSize.Height),
            _ => AuxiliaryShapeContent.DefaultSize
        };
        // The given position is the top-left corner here, unlike the overload below.
        var bounds = new Rectangle((Point)topLeftPosition, size);
        return new RectangleAuxiliaryShapeMapElement(bounds, auxiliaryShape);
    }
    
    public static RectangleAuxiliaryShapeMapElement Create(Vector2 position,
        RectanglePlotAuxiliaryShape auxiliaryShape, Rectangle spaceBounds)
    {
        var size = auxiliaryShape.SizeMode switch
        {
            FixedSizeMode fixedSizeMode => new Size(fixedSizeMode.Width, fixedSizeMode.Height),
            AutoWidthSizeMode when auxiliaryShape.Content.HasContent() => auxiliaryShape.Content.ShapeSize,
            AutoHeightSizeMode autoHeightSizeMode when auxiliaryShape.Content.HasContent() => new Size(
                autoHeightSizeMode.Width, auxiliaryShape.Content.ShapeSize.Height),
            _ => AuxiliaryShapeContent.DefaultSize
        };
        // Centres the rectangle on the position, then clamps it into the space bounds.
        var bounds = Rectangle.CenteredOn((Point)position, size);
        bounds     = bounds.ClampToRectangle(spaceBounds);
        return new RectangleAuxiliaryShapeMapElement(bounds, auxiliaryShape);
    }

    private RectangleAuxiliaryShapeMapElement(Rectangle bounds,
        RectanglePlotAuxiliaryShape auxiliary)
    {
        Bounds = bounds;
        AuxiliaryShape = auxiliary;
    }
    
    /// <summary>
    /// Finds the midpoints of the left, right, top and bottom edges and returns the one nearest the
    /// point. For example, bounds at 0,0 sized 10 by 4 and the point 12,2 give squared distances of
    /// 144, 4, 53 and 53, so the right midpoint 10,2 is returned.
    /// </summary>
    public Vector2 ClosestEdgeCenterPointToPoint(Vector2 point)
    {
        Vector2 delta1 = point - new Vector2((float)Bounds.Left,  (float)(Bounds.Top + Bounds.Height / 2));
        Vector2 delta2 = point - new Vector2((float)Bounds.Right, (float)(Bounds.Top + Bounds.Height / 2));
        Vector2 delta3 = point - new Vector2((float)(Bounds.Left + Bounds.Width / 2), (float)Bounds.Top);
        Vector2 delta4 = point - new Vector2((float)(Bounds.Left + Bounds.Width / 2), (float)Bounds.Bottom);
        var shortest = new[] { delta1, delta2, delta3, delta4 }.MinBy(x => x.LengthSquared());
        // Subtracting the shortest offset from the point gets back that edge midpoint.
        return point - shortest;
    }

    /// <summary>
    /// Equality needs both an equal shape and equal bounds, while the hash uses only the shape key.
    /// </summary>
    public override bool Equals(object? obj)
        => obj is RectangleAuxiliaryShapeMapElement other
           && AuxiliaryShape.Equals(other.AuxiliaryShape) && Bounds.Equals(other.Bounds);

    public override int GetHashCode() => AuxiliaryShape.Key.GetHashCode();
    
    /// <summary>
    /// Unlike Equals, this ignores bounds and compares only the shapes' node paths.
    /// </summary>
    public bool IsSame(ICollidablePlotElement? other) 
        => other is RectangleAuxiliaryShapeMapElement an && AuxiliaryShape.Path.NodePathIsSame(an.AuxiliaryShape.Path);

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        var bounds       = Bounds.Offset(offset);
        // A transparent brush with no pen, so the rectangle gives an artifact at the shifted
        // bounds but shows nothing.
        var brush        = new SolidColorBrush(Colors.Transparent);
        var pen          = Pen.None;
        var artifact     = new RectangleArtifact(bounds, AuxiliaryShape.ZOrder, brush, pen);
        yield return artifact;
    }
}
