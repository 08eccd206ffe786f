/*
 * Builds a table element for a table node from three sources: the cells its child renderer
 * produces, the horizontal and vertical border annotations directly beneath it, and the plots it
 * is given. Each border's values come from the property resolver at the border's own node. A
 * border is kept only if it is visible and thicker than zero. The table is then sized from the
 * annotation's column and row counts.
 */
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed class TableObjectSyntaxRenderer
{
    private static IEnumerable<TableElement.HorizontalBorder> GetHorizontalBorders(ISyntaxNodePath tablePath, ISyntaxPropertyResolver properties)
    {
        // The iterator is deferred, so the resolver is queried only when the borders are
        // enumerated. A horizontal border is placed by its column index and row gap index.
        foreach (var borderNode in tablePath.GetDirectDescendents<HorizontalBorderSyntaxAnnotation>())
        {
            var thickness = properties.ResolveValue<double, BorderThicknessProperty>(borderNode);
            var visible = properties.ResolveValue<bool, BorderVisibilityProperty>(borderNode);

            // A border with thickness 0.5 that is set to hidden is skipped, as is a visible one
            // with thickness 0. Colour, z-order and line style are resolved only for borders that
            // pass this check.
            if (thickness > 0 && visible)
            {
                var color = properties.ResolveValue<Color, BorderColorProperty>(borderNode);
                var zOrder = properties.ResolveValue<int, ZOrderProperty>(borderNode);
                var lineStyle = properties.ResolveValue<BorderLineStyle, BorderLineStyleProperty>(borderNode);

                var annotation = borderNode.Annotation;

                yield return new TableElement.HorizontalBorder(annotation.ColumnIndex, annotation.RowGapIndex, new(ToLine(lineStyle), thickness, color, zOrder));
            }
        }
    }

    private static IEnumerable<TableElement.VerticalBorder> GetVerticalBorders(ISyntaxNodePath tablePath, ISyntaxPropertyResolver properties)
    {
        // The vertical counterpart to the horizontal borders: it is placed by its column gap index
        // and row index, and it applies the same visibility and thickness filter.
        foreach (var borderNode in tablePath.GetDirectDescendents<VerticalBorderSyntaxAnnotation>())
        {
            var thickness = properties.ResolveValue<double, BorderThicknessProperty>(borderNode);
            var visible = properties.ResolveValue<bool, BorderVisibilityProperty>(borderNode);

            if (thickness > 0 && visible)
            {
                var color = properties.ResolveValue<Color, BorderColorProperty>(borderNode);
                var zOrder = properties.ResolveValue<int, ZOrderProperty>(borderNode);
                var lineStyle = properties.ResolveValue<BorderLineStyle, BorderLineStyleProperty>(borderNode);

                var annotation = borderNode.Annotation;

                yield return new TableElement.VerticalBorder(annotation.ColumnGapIndex, annotation.RowIndex, new(ToLine(lineStyle), thickness, color, zOrder));
            }
        }
    }

    public static Element Render(ISyntaxNodePath path, TableObjectSyntaxAnnotation annotation, ModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver syntaxPackageResult, ImmutableArray<PlotRendering.IPlot> plots)
    {
        // Only children that are TableCellElement become table children; any other element the
        // child renderer yields is dropped.
        var cells = childRenderer.Render().Where(x => x is TableCellElement);

        var verticalBorders = GetVerticalBorders(path, syntaxPackageResult);

        var horizontalBorders = GetHorizontalBorders(path, syntaxPackageResult);

        var table = TableElement.Create(path)
            .WithDimensions(annotation.Columns, annotation.Rows)
            .WithBorders(horizontalBorders, verticalBorders)
            .WithChildren(cells)
            .WithPlots(plots);

        return table;
    }

    /// <summary>
    /// The dash pattern a cell border's line style draws with; a double line draws as one solid line and the
    /// dash-dot styles as dashes, the patterns the elements hold.
    /// </summary>
    private static Line ToLine(BorderLineStyle lineStyle) => lineStyle switch
    {
        BorderLineStyle.Dot => Line.Dot,
        BorderLineStyle.SpacedDot => Line.SpacedDot,
        BorderLineStyle.Dash or BorderLineStyle.DashDot or BorderLineStyle.DashDotDot => Line.Dash,
        BorderLineStyle.MediumDash => Line.MediumDash,
        BorderLineStyle.LongDash => Line.LongDash,
        _ => Line.Solid,
    };
}
