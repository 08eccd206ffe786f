/*
 * Renders one vector shape element whose shape kind and syntax node path sit in an immutable Node
 * record. Create builds an element argument through DefaultStack, and the constructor reads the
 * Node back out of it. At render time the shape kind picks one artifact type. The hexagon kind
 * builds its own path geometry from the size of the bounds.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Generic;
using System;

namespace Dratanor.Oak.Core.Elements;

public class ShapeElement : Shape, IRectangleGizmoElement
{
    public static ShapeElement Create(ShapeType shapeType, ISyntaxNodePath nodePath)
    {
        return new ShapeElement(CreateNode(shapeType, nodePath));
    }
    
    public ShapeElement(ElementNodeArgument arg)
        : base(GetBaseArgument(arg))
    {
        ShapeElementNode = arg.GetNode<Node>();
    }
    
    public ISyntaxNodePath NodePath => ShapeElementNode.NodePath;
    
    public ShapeType ShapeType => ShapeElementNode.ShapeType;

    internal Node ShapeElementNode { get; }
    
    /// <summary>
    /// Builds a pointy-top hexagon around the centre (w, h) in local coordinates. The radius is
    /// half the size scaled by 1/sin 60° ≈ 1.1547, so the side vertices land exactly on x = 0 and x
    /// = Width. For a 100 by 100 size: p1 (50, 107.74), p2 (100, 78.87), p3 (100, 21.13), p4 (50,
    /// -7.74), so the top and bottom vertices lie outside 0..Height.
    /// </summary>
    private static PathGeometry CreateHexagonGeometry(Size size)
    {
        var w = size.Width / 2;
        var h = size.Height / 2;
        
        var hh = Math.Sin(60 * (Math.PI / 180f));
        var sr = 1 / hh;
        var scrW = sr * size.Width / 2;
        var scrH = sr * size.Height / 2;
        
        var p1 = new Point(w, h + scrH);
        var p2 = new Point(w + scrW * hh, h + scrH * (1 / 2d));
        var p3 = new Point(w + scrW * hh, h - scrH * (1 / 2d));
        var p4 = new Point(w, h - scrH);
        var p5 = new Point(w + scrW * -hh, h - scrH * (1 / 2d));
        var p6 = new Point(w + scrW * -hh, h + scrH * (1 / 2d));
        
        // Six segments join the vertices in order, and the last runs from p6 back to p1 to close
        // the outline. The capacity equals the count, which MoveToImmutable requires.
        var segmants = ImmutableArray.CreateBuilder<ISegment>(6);
        segmants.Add(new LineSegment(p1, p2));
        segmants.Add(new LineSegment(p2, p3));
        segmants.Add(new LineSegment(p3, p4));
        segmants.Add(new LineSegment(p4, p5));
        segmants.Add(new LineSegment(p5, p6));
        segmants.Add(new LineSegment(p6, p1));
        
        var figures = ImmutableArray.Create(
            new Figure(true, true, segmants.MoveToImmutable()));
        
        return new PathGeometry(FillRule.Nonzero, figures, size.Width, size.Height);
    }

    private static ElementNodeArgument CreateNode(ShapeType shapeType, ISyntaxNodePath nodePath)
    {
        return DefaultStack.Add(new Node(shapeType, nodePath));
    }
    
    /// <summary>
    /// Builds a ShapeElement over arg. If T cannot hold a ShapeElement, the as cast yields null,
    /// and the ! only silences the nullable warning.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (new ShapeElement(arg) as T)!;
    }

    /// <summary>
    /// A replacement that is a shape Node takes the place of the current one. Any other node type
    /// keeps ShapeElementNode, so the shape kind and path are still carried along.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
            .Add(node as Node ?? ShapeElementNode);
    }
    
    /// <summary>
    /// This is a lazy iterator: each supported kind yields exactly one artifact. An unknown kind
    /// throws NotSupportedException only when the sequence is enumerated, not when RenderControl is
    /// called.
    /// </summary>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        switch (ShapeType)
        {
            case ShapeType.Ellipse:
            {
                var artifact = new EllipseArtifact(
                    bounds,
                    ZOrder,
                    BackgroundBrush,
                    Pen.Create(BorderColor, Border));
                yield return artifact;
                break;
            }
            case ShapeType.Rectangle:
            {
                var artifact = new RectangleArtifact(
                    bounds,
                    ZOrder,
                    BackgroundBrush,
                    Pen.Create(BorderColor, Border));
                yield return artifact;
                break;
            }
            case ShapeType.RoundedRectangle:
            {
                // Corners use a fixed Thickness of 5, and the fill is rebuilt as a SolidColorBrush
                // from the background colour. The other kinds pass BackgroundBrush through
                // unchanged.
                var artifact = new RoundedRectangleArtifact(
                    bounds,
                    new Thickness(5),
                    ZOrder,
                    new SolidColorBrush(BackgroundBrush.BackgroundColor),
                    Pen.Create(BorderColor, Border));
                yield return artifact;
                break;
            }
            case ShapeType.Hexagon:
            {
                // The geometry is built at the local origin from the size of the bounds, and the
                // top-left corner of the bounds becomes the offset that positions it.
                var offset = new Point(bounds.X, bounds.Y);
                var geometry = CreateHexagonGeometry(new Size(bounds.Width, bounds.Height));
                var artifact = new PathArtifact(
                    offset,
                    1f,
                    ZOrder,
                    BackgroundBrush,
                    Line.Solid,
                    Pen.Create(BorderColor, Border),
                    geometry);
                yield return artifact;
                break;
            }
            default:
                throw new NotSupportedException($"Could not render shape type[{ShapeType}]");
        }
    }

    int IRectangleGizmoElement.ZOrder => ZOrder;
    
    internal sealed record Node(ShapeType ShapeType, ISyntaxNodePath NodePath) : IElementNode;
}
