/*
 * Builds one legend entry: a small graphic for the series in the first grid column and the
 * rendered child content as its label in the second column. Render reads the series' graphics
 * node, resolves its size, margin and alignment, and works out a marker size cap from that size.
 * It then lets CreateGraphicsRepresentation pick a line, ellipse or rectangle by plot kind. If the
 * series has no graphics node, an empty border is returned and nothing else is read. The graphic's
 * properties come from the graphics path, but the entry's own z-order comes from the series path.
 */
namespace Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Converters;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using global::Grunt.Chromatics;

public sealed class LegendSeriesSyntaxRenderer
: IModifierSyntaxNodeRenderer<LegendSeriesAnnotation>
{
    public static Element Render(ISyntaxNodePath path,
        LegendSeriesAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer,
        ISyntaxPropertyResolver properties)
    {
        // Only the first direct graphics child is used. Any further ones are ignored.
        var graphicsPath = path.GetDirectDescendents<LegendSeriesGraphicsAnnotation>()
            .FirstOrDefault();

        if (graphicsPath is null) return Border.Create();

        var width = properties.ResolveValue<ModableLength, WidthProperty>(graphicsPath);
        var height = properties.ResolveValue<ModableLength, HeightProperty>(graphicsPath);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(graphicsPath);
        var horizontalAlignment = properties.ResolveValue<HorizontalAlignment, HorizontalAlignmentProperty>(graphicsPath);
        var verticalAlignment = properties.ResolveValue<VerticalAlignment, VerticalAlignmentProperty>(graphicsPath);

        // Serves both as the fallback length for an automatic dimension in AdjustMode and as the
        // unit size handed to the size decorator.
        var unitSize = 12d;
        // Width is settled first, so height is adjusted against the already adjusted width. With
        // both automatic, width becomes Absolute(12), and height then copies that 12. With width
        // automatic and height Absolute(20), width becomes 20 and height stays 20.
        width = AdjustMode(width, height, unitSize);
        height = AdjustMode(height, width, unitSize);

        // Caps the marker at half of the largest absolute side, and never below 6. A 20 by 12
        // graphic gives max(6, 10, 6) = 10. The default 12 by 12 gives 6.
        var maxMarkerSize = 6d;
        if (width.State is ModableLengthState.Absolute)
            maxMarkerSize = Math.Max(maxMarkerSize, width.Length / 2);
        if (height.State is ModableLengthState.Absolute)
            maxMarkerSize = Math.Max(maxMarkerSize, height.Length / 2);

        // Tag (0, 0) places the graphic in the Auto column, so that column is as wide as the
        // graphic needs.
        var graphicsCell = SizeCalculation.CreateDecorator(
                CreateGraphicsRepresentation(annotation.PlotKind, graphicsPath, properties, maxMarkerSize),
                width, height, margin, unitSize, horizontalAlignment, verticalAlignment)
                .WithLayoutTag(new GridPanel.GridLayoutTag(0, 0));

        // The label goes in the Star column, so it takes the remaining width, and is left aligned
        // within it.
        var label = DefaultPanel.Create()
            .WithChildren(childRenderer.Render())
            .WithHorizontalAlignment(HorizontalAlignment.Left)
            .WithLayoutTag(new GridPanel.GridLayoutTag(1, 0));

        var grid = GridPanel.Create()
            .WithColumns([GridDimensionDefinition.Auto, GridDimensionDefinition.Star])
            .WithRows([GridDimensionDefinition.Star])
            .WithChildren([graphicsCell, label]);

        return LegendSeriesElement.Create(path)
            .WithZOrder(properties.ResolveValue<int, ZOrderProperty>(path))
            .WithChild(grid);
    }

    /// <summary>
    /// Returns `a` unchanged unless it is automatic. An automatic `a` takes `b` when `b` is
    /// absolute or any other non-automatic, non-relative state. It falls back to Absolute(unitSize)
    /// when `b` is also automatic or is relative, because a relative partner gives no concrete
    /// length to copy.
    /// </summary>
    private static ModableLength AdjustMode(ModableLength a, ModableLength b, double unitSize)
    {
        return a.State switch
        {
            ModableLengthState.Automatic => b.State switch
            {
                ModableLengthState.Automatic => ModableLength.Absolute(unitSize),
                ModableLengthState.Relative => ModableLength.Absolute(unitSize),
                _ => b
            },
            _ => a
        };
    }

    private static Element CreateGraphicsRepresentation(PlotKind plotKind,
        ISyntaxNodePath graphicsPath, ISyntaxPropertyResolver properties,
        double maxMarkerSize)
    {
        // Line and dumbbell plots share the line graphic and scatter gets an ellipse. Area plots
        // get a solid rectangle, and every other kind gets a rectangle that can show a pattern.
        return plotKind switch
        {
            PlotKind.LinePlot or PlotKind.Dumbbell =>
                CreateLineRepresentation(graphicsPath, properties, maxMarkerSize),
            PlotKind.Scatter =>
                CreateScatterRepresentation(graphicsPath, properties),
            PlotKind.AreaPlot =>
                CreateSquareRepresentation(graphicsPath, properties, supportsHatchedStyle: false),
            _ =>
                CreateSquareRepresentation(graphicsPath, properties, supportsHatchedStyle: true),
        };
    }

    /// <summary>
    /// Draws a horizontal line from the graphics node's fill, thickness and line style. If a marker
    /// node exists, it attaches a marker shape as the line's child, sized from the marker's own
    /// properties and capped by maxMarkerSize.
    /// </summary>
    private static DefaultPanel CreateLineRepresentation(ISyntaxNodePath graphicsPath,
        ISyntaxPropertyResolver properties, double maxMarkerSize)
    {
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(graphicsPath);

        var lineFill = properties.ResolveValue<Color, FillProperty>(graphicsPath);
        var thickness = properties.ResolveValue<double, LineThicknessProperty>(graphicsPath);
        var line = properties.ResolveValue<Line, LineProperty>(graphicsPath);

        var horizontalLine = HorizontalLineShape.Create(thickness, lineFill, line)
            .WithZOrder(zOrder);

        var markerPath = graphicsPath.GetDirectDescendents<LegendSeriesMarkerAnnotation>()
            .ExclusiveOrDefault();

        if (markerPath is not null)
        {
            var markerFill = properties.ResolveValue<Color, FillProperty>(markerPath);
            var markerKind = properties.ResolveValue<MarkerKind, MarkerKindProperty>(markerPath);
            var width = properties.ResolveValue<ModableLength, WidthProperty>(markerPath);
            var height = properties.ResolveValue<ModableLength, HeightProperty>(markerPath);

            // A non-absolute width defaults to 4, and a non-absolute height copies the width, so
            // the marker stays square unless both sides are set. With width Absolute(10), height
            // automatic and a cap of 6, the marker ends up 6 by 6.
            var markerWidth = width.State is ModableLengthState.Absolute ? width.Length : 4d;
            var markerHeight = height.State is ModableLengthState.Absolute ? height.Length : markerWidth;
            markerWidth = Math.Min(maxMarkerSize, markerWidth);
            markerHeight = Math.Min(maxMarkerSize, markerHeight);

            var brush = new SolidColorBrush(markerFill);

            // CreateMarker returns null for MarkerKind.None. The null-conditional chain then
            // yields null, and the line is returned without a marker.
            var marker = CreateMarker(markerKind)?
                .WithZOrder(zOrder)
                .WithSize(markerWidth, markerHeight)
                .WithBackgroundBrush(brush);

            // The marker is the line shape's child, and it uses the same z-order as the line.
            if (marker is not null) horizontalLine = horizontalLine.WithChild(marker);
        }

        return DefaultPanel.Create().WithChildren([horizontalLine]);
    }

    /// <summary>
    /// Square and Triangle have their own shapes, None gives no shape, and every other kind falls
    /// back to an ellipse.
    /// </summary>
    private static Shape? CreateMarker(MarkerKind markerKind)
    {
        return markerKind switch
        {
            MarkerKind.None => null,
            MarkerKind.Square => RectangleShape.Create(),
            MarkerKind.Triangle => IsoscelesTrapezoidShape.Create(Position.Bottom, 0),
            _ => EllipseShape.Create()
        };
    }

    /// <summary>
    /// Scatter series are shown as a single ellipse with the series fill and border. No size is set
    /// here; it is left to the surrounding decorator.
    /// </summary>
    private static EllipseShape CreateScatterRepresentation(ISyntaxNodePath graphicsPath,
        ISyntaxPropertyResolver properties)
    {
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(graphicsPath);

        var fill = properties.ResolveValue<Color, FillProperty>(graphicsPath);
        var borderFill = properties.ResolveValue<Color, BorderColorProperty>(graphicsPath);
        var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(graphicsPath);

        var fillBrush = new SolidColorBrush(fill);

        return EllipseShape.Create()
            .WithZOrder(zOrder)
            .WithBackgroundBrush(fillBrush)
            .WithBorder(borderThickness, borderFill, null);
    }

    /// <summary>
    /// When supportsHatchedStyle is true, the fill color goes through the resolved pattern to build
    /// the brush. When it is false, the pattern property is not read at all and a plain solid brush
    /// is used.
    /// </summary>
    private static RectangleShape CreateSquareRepresentation(ISyntaxNodePath graphicsPath,
        ISyntaxPropertyResolver properties, bool supportsHatchedStyle)
    {
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(graphicsPath);

        var fill = properties.ResolveValue<Color, FillProperty>(graphicsPath);
        var borderFill = properties.ResolveValue<Color, BorderColorProperty>(graphicsPath);
        var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(graphicsPath);

        IBrush fillBrush;

        if (supportsHatchedStyle)
        {
            var pattern = properties.ResolveValue<IPattern, PatternProperty>(graphicsPath);
            fillBrush = PatternConverter.CreateBrush(pattern, fill);
        }
        else
        {
            fillBrush = new SolidColorBrush(fill);
        }

        return RectangleShape.Create()
            .WithZOrder(zOrder)
            .WithBackgroundBrush(fillBrush)
            .WithBorder(borderThickness, borderFill, null);
    }
}
