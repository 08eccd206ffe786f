/*
 * Shape is the abstract base for controls painted with a fill brush and a stroked outline, and it
 * keeps those settings on an immutable Shape.Node inside the element's node argument. Subclasses
 * must supply CreateInstance, and the extension methods produce changed copies through WithNode.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Serialization;
using Grunt.Chromatics;

namespace Dratanor.Elements.Controls;

public abstract class Shape : Control
{
    internal class Node : IElementNode
    {
        /// <summary>
        /// The default node uses a transparent fill, zero border width, a transparent border color
        /// and a null line style, which the constructor turns into Line.Solid.
        /// </summary>
        internal static Node Create() => new(new SolidColorBrush(Colors.Transparent), 0d, Colors.Transparent, default);

        public Node(IBrush backgroundBrush, double border, Color borderColor, Line? borderLineStyle)
        {
            BackgroundBrush = backgroundBrush;
            Border          = border;
            BorderColor     = borderColor;
            // A null style always becomes Line.Solid, so BorderLineStyle is never null.
            BorderLineStyle = borderLineStyle ?? Line.Solid;
        }

        public IBrush BackgroundBrush { get; }

        public Color BorderColor { get; }

        public Line BorderLineStyle { get; }

        public double Border { get; }

        internal Node WithBackgroundBrush(IBrush backgroundBrush)
            => new(backgroundBrush, Border, BorderColor, BorderLineStyle);

        /// <summary>
        /// Width, color and style are replaced together, and leaving the style out resets it to
        /// Line.Solid rather than keeping the current one.
        /// </summary>
        internal Node WithBorder(double border, Color color, Line? borderLineStyle = null)
            => new(BackgroundBrush, border, color, borderLineStyle);
    }


    public IBrush BackgroundBrush => ShapeNode.BackgroundBrush;

    public Color BorderColor => ShapeNode.BorderColor;

    public Line BorderLineStyle => ShapeNode.BorderLineStyle;

    public double Border => ShapeNode.Border;

    public static ElementNodeArgument DefaultStack { get; } = Control.DefaultStack.Add(Node.Create());

    internal Node ShapeNode { get; }

    public Shape(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg)) => ShapeNode = arg.GetNode<Node>();

    /// <summary>
    /// Re-declared abstract, so each concrete shape must build its own type from a node argument.
    /// </summary>
    protected internal abstract override T CreateInstance<T>(ElementNodeArgument arg);

    /// <summary>
    /// A Shape.Node passed in replaces the current one, while any other node leaves ShapeNode in
    /// place on top of the base nodes.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        => base.GetNodesReplacedBy(node).Add(node as Node ?? ShapeNode);
}

public static class ShapeExtensions
{
    public static T WithBackgroundBrush<T>(this T self, IBrush brush) where T : Shape
        => self.WithNode(self.ShapeNode.WithBackgroundBrush(brush));

    public static T WithBorder<T>(this T self, double border, Color color, Line? borderLineStyle = null) where T : Shape
        => self.WithNode(self.ShapeNode.WithBorder(border, color, borderLineStyle));
}
