using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;
using System.Collections.Generic;

namespace Dratanor.Elements.Controls.Shapes;

/// <summary>
/// A horizontal line across the whole width it is given, through its vertical middle, such as a legend's line
/// sample; its child (a marker) sits on the line.
/// </summary>
public class HorizontalLineShape : Control
{
    public static HorizontalLineShape Create(double thickness, Color stroke, Line dashPattern)
    {
        return new HorizontalLineShape(DefaultStack.Add(new Node(thickness, stroke, dashPattern)));
    }

    public HorizontalLineShape(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        HorizontalLineShapeNode = arg.GetNode<Node>();
    }

    public Line DashPattern => HorizontalLineShapeNode.DashPattern;

    internal Node HorizontalLineShapeNode { get; }

    public Color Stroke => HorizontalLineShapeNode.Stroke;

    public double Thickness => HorizontalLineShapeNode.Thickness;

    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (T) (object) new HorizontalLineShape(arg);
    }

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
                                .Add(node as Node ?? HorizontalLineShapeNode);
    }

    /// <summary>
    /// The line needs only its thickness in height; its length is whatever width it is given.
    /// </summary>
    protected override (Size size, object data) MeasureControl(Size availableSize)
    {
        return (new Size(0, Thickness), null);
    }

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
    {
        var y = bounds.Y + bounds.Height / 2;

        yield return new LineArtifact(new Point(bounds.Left, y), new Point(bounds.Right, y), ZOrder, DashPattern, Thickness, Stroke,
            LineCap.Flat, LineCap.Flat);
    }

    internal sealed class Node(double thickness, Color stroke, Line dashPattern) : IElementNode
    {
        public Line DashPattern { get; } = dashPattern;
        public Color Stroke { get; } = stroke;
        public double Thickness { get; } = thickness;
    }
}
