/*
 * Draws a coloured bar along the bottom of a header, with its width, height, colour and alignment
 * held in an immutable Node. Measure and arrange work out the bar width and pass it on as the
 * result data. RenderControl then reads that width, places the bar against the bottom edge of the
 * bounds according to the alignment, and draws either a thin line or a filled rectangle. The calls
 * must run in order: measure, then arrange, then render, because rendering throws unless its data
 * is a double.
 */
#region using directives

using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;
using Color = Grunt.Chromatics.Color;

#endregion

namespace Dratanor.Oak.Core.Elements;

/// <summary>
///     An element that displays the header underlined
/// </summary>
public class HeaderUnderlinedElement : Shape
{
    public static HeaderUnderlinedElement Create(ISyntaxNodePath nodePath, Color color,
                                                 HorizontalAlignment textAlignment, double width, double height) =>
        new(CreateNode(nodePath, color, textAlignment, width, height));

    /// <summary>
    ///     Called by elements to create instances.
    /// </summary>
    /// <param name="arg">The argument for the element.</param>
    public HeaderUnderlinedElement(ElementNodeArgument arg) : base(GetBaseArgument(arg)) =>
        HeaderUnderlinedElementNode = arg.GetNode<Node>();

    /// <summary>
    /// Node holding the path, colour, alignment and the raw width and height values for this
    /// element.
    /// </summary>
    internal Node HeaderUnderlinedElementNode { get; }

    /// <summary>
    /// Bar thickness in the same units as the bounds, not a percentage.
    /// </summary>
    public double LineHeight => HeaderUnderlinedElementNode.Height;

    /// <summary>
    ///     Gets the underline width
    /// </summary>
    public double LineWidth => HeaderUnderlinedElementNode.Width;

    public ISyntaxNodePath NodePath => HeaderUnderlinedElementNode.NodePath;

    /// <summary>
    ///     Gets the text alignment
    /// </summary>
    public HorizontalAlignment TextAlignment => HeaderUnderlinedElementNode.TextAlignment;

    /// <summary>
    /// Returns the rectangle the bar fills inside bounds. Only x depends on alignment. Example:
    /// bounds with Left 10 and Width 200, bar width 100. Left gives x 10, Right gives x 110, and
    /// Center gives x 10 + (200 - 100) / 2 = 60.
    /// </summary>
    private Rectangle CalculateBounds(Rectangle bounds, double calculatedWidth)
    {
        // Subtracting the height from Bottom keeps the bar flush with the lower edge of the
        // bounds.
        var yPosition = bounds.Bottom - HeaderUnderlinedElementNode.Height;
        double xPosition;
        switch (HeaderUnderlinedElementNode.TextAlignment)
        {
            case HorizontalAlignment.Left:
                xPosition = bounds.Left;
                break;
            case HorizontalAlignment.Right:
                xPosition = bounds.Right - calculatedWidth;
                break;
            case HorizontalAlignment.Center:
            // Stretch does not widen the bar. It is centred the same way as Center.
            case HorizontalAlignment.Stretch:
                xPosition = bounds.Left + (bounds.Width - calculatedWidth) / 2;
                break;
            // Any alignment value not listed above throws, so new HorizontalAlignment members need
            // a case here.
            default: throw new NotImplementedException("The mode is not implemented.");
        }
        return new Rectangle(xPosition,
            yPosition,
            calculatedWidth,
            HeaderUnderlinedElementNode.Height);
    }

    private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath, Color color,
                                                  HorizontalAlignment textAlignment, double width, double height) =>
        DefaultStack.Add(Node.Create(nodePath, color, textAlignment, width, height));

    /// <summary>
    ///     Arranges the underline.
    /// </summary>
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult,
                                                                                      Size arrangeSize)
    {
        var (size, childArrangements, _) = base.ArrangeOverride(measureResult, arrangeSize);
        if (measureResult.Data is null)
        {
            // When measure left Data null, Width is read as a percentage of the arranged width.
            // Example: an arrange width of 200 with Width 50 gives a line width of 200 × 0.5 =
            // 100.
            var lineWidth = arrangeSize.Width * (HeaderUnderlinedElementNode.Width / 100);
            return (size, childArrangements, lineWidth);
        }
        // A width already set during measure is passed through unchanged.
        return (size, childArrangements, measureResult.Data);
    }

    /// <summary>
    ///     Creates an instance of the element.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new HeaderUnderlinedElement(arg);

    /// <summary>
    ///     Replaces the node.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node).Add(node as Node ?? HeaderUnderlinedElementNode);

    /// <summary>
    ///     Measures the underline.
    /// </summary>
    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize)
    {
        var (size, childMeasurements, data) = base.MeasureOverride(availableSize);
        // An infinite Width means the bar should span the whole measured width. That width is
        // stored as data here, so arrange forwards it instead of applying the percentage rule.
        if (double.IsInfinity(HeaderUnderlinedElementNode.Width))
        {
            return (size, childMeasurements, size.Width);
        }
        return (size, childMeasurements, data);
    }

    /// <summary>
    ///     Renders the underline.
    /// </summary>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        double calculatedWidth;
        // Only a double produced by measure or arrange is accepted as the bar width. Any other
        // data value throws.
        if (data is double width)
        {
            calculatedWidth = width;
        }
        else
        {
            throw new ArgumentException("Data is not set.");
        }
        var newBounds = CalculateBounds(bounds, calculatedWidth);

        // A bar thinner than one unit is drawn as a flat-capped line through its vertical middle,
        // with the height as the stroke thickness. Thicker bars are filled rectangles.
        if (newBounds.Height < 1)
        {
            var start = new Point(newBounds.Left, newBounds.Top + newBounds.Height / 2);
            var end = new Point(newBounds.Right, newBounds.Top + newBounds.Height / 2);
            yield return new LineArtifact(start, end, ZOrder, Line.Solid, newBounds.Height,
                HeaderUnderlinedElementNode.Color, LineCap.Flat, LineCap.Flat, null);
        }
        else
        {
            // The transparent, zero-width pen leaves the rectangle with no visible outline, so
            // only the fill shows.
            yield return new RectangleArtifact(newBounds, ZOrder,
                new SolidColorBrush(HeaderUnderlinedElementNode.Color), Pen.Create(Colors.Transparent, 0), null);
        }
    }

    /// <summary>
    /// Immutable holder of the settings given to Create. GetNodesReplacedBy keeps the existing
    /// instance unless a Node replaces it.
    /// </summary>
    internal sealed class Node : IElementNode
    {
        public Node(ISyntaxNodePath nodePath, Color color, HorizontalAlignment textAlignment, double width,
                    double height)
        {
            NodePath = nodePath;
            Color = color;
            TextAlignment = textAlignment;
            Width = width;
            Height = height;
        }

        public Color Color { get; }

        public double Height { get; }

        public ISyntaxNodePath NodePath { get; }

        public HorizontalAlignment TextAlignment { get; }

        public double Width { get; }

        internal static Node Create(ISyntaxNodePath nodePath, Color color, HorizontalAlignment textAlignment,
                                    double width, double height) =>
            new(nodePath, color, textAlignment, width, height);
    }
}
