/*
 * Builds a Gantt grid element from a node's rendered children. The table cells are collected from
 * those children, searching through nested default panels. The node's border children each become
 * one border description when the border is visible and thicker than zero. The cells and borders
 * are then combined with the annotation's column and row counts and the supplied plots. Cell
 * labels become centered chart labels with a minimum size, and the content's own margin is zeroed.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Text;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed class GanttObjectSyntaxRenderer
{
    /// <summary>
    /// A cell yields itself and is not searched further, while any element that is neither a cell
    /// nor a DefaultPanel yields nothing.
    /// </summary>
    private static IEnumerable<TableCellElement> GetCellNodes(Element element)
    {
        switch (element)
        {
            case TableCellElement tableCellElement:
            {
                yield return tableCellElement;
                break;
            }
            case DefaultPanel defaultPanel:
            {
                //NOTE: Because the content of the cells have other objects like borders and stripes and underlines
                // we have to find all cells in the branches.
                foreach (var cellElement in defaultPanel.Children.SelectMany(GetCellNodes))
                {
                    yield return cellElement;
                }

                break;
            }
        }
    }

    private static IEnumerable<GanttElement.HorizontalBorder> GetHorizontalBorders(
        ISyntaxNodePath tablePath,
        ISyntaxPropertyResolver properties)
    {
        foreach (var childPath in tablePath.GetDirectDescendents<HorizontalBorderSyntaxAnnotation>())
        {
            double thickness = properties.ResolveValue<double, BorderThicknessProperty>(childPath);
            bool visible = properties.ResolveValue<bool, BorderVisibilityProperty>(childPath);
            // Writing !(thickness > 0) also skips a NaN thickness, because NaN compares false with
            // zero. Zero, negative and hidden borders are dropped as well.
            if (!(thickness > 0) || !visible)
            {
                continue;
            }

            var color = properties.ResolveValue<global::Grunt.Chromatics.Color, BorderColorProperty>(childPath);
            var line = properties.ResolveValue<Line, LineProperty>(childPath);
            int zOrder = properties.ResolveValue<int, ZOrderProperty>(childPath);

            // The cast throws if the descendant's annotation is not a
            // HorizontalBorderSyntaxAnnotation.
            var horizontalBorder = (HorizontalBorderSyntaxAnnotation) childPath.Current.Annotation;
            yield return new GanttElement.HorizontalBorder(horizontalBorder.ColumnIndex,
                horizontalBorder.RowGapIndex, new GanttElement.BorderStyle(line, thickness, color, zOrder));
        }
    }

    private static IEnumerable<GanttElement.VerticalBorder> GetVerticalBorders(
        ISyntaxNodePath tablePath,
        ISyntaxPropertyResolver properties)
    {
        foreach (var childPath in tablePath.GetDirectDescendents<VerticalBorderSyntaxAnnotation>())
        {
            double thickness = properties.ResolveValue<double, BorderThicknessProperty>(childPath);
            bool visible = properties.ResolveValue<bool, BorderVisibilityProperty>(childPath);
            if (!(thickness > 0) || !visible)
            {
                continue;
            }

            var color = properties.ResolveValue<global::Grunt.Chromatics.Color, BorderColorProperty>(childPath);
            var line = properties.ResolveValue<Line, LineProperty>(childPath);
            int zOrder = properties.ResolveValue<int, ZOrderProperty>(childPath);
            // The cast throws if the descendant's annotation is not a
            // VerticalBorderSyntaxAnnotation.
            var verticalBorder = (VerticalBorderSyntaxAnnotation) childPath.Current.Annotation;
            yield return new GanttElement.VerticalBorder(verticalBorder.ColumnGapIndex, verticalBorder.RowIndex,
                new GanttElement.BorderStyle(line, thickness, color, zOrder));
        }
    }

    public static Element Render(ISyntaxNodePath path, GanttObjectSyntaxAnnotation annotation,
        ModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver syntaxPackageResult,
        ImmutableArray<PlotRendering.IPlot> plots)
    {
        var children = childRenderer.Render();

        // These three sequences are lazy, so cells are gathered and border properties resolved
        // only when GanttElement enumerates them, and again on every enumeration.
        var cells = children.SelectMany(GetCellNodes);
        var verticalBorders = GetVerticalBorders(path, syntaxPackageResult);
        var horizontalBorders = GetHorizontalBorders(path, syntaxPackageResult);

        return GanttElement.Create(path).WithDimensions(annotation.Columns, annotation.Rows)
            .WithBorders(horizontalBorders, verticalBorders)
            .WithChildren(cells)
            .WithPlots(plots);
    }
}

public sealed class GanttCellLabelRenderer : IModifierSyntaxNodeRenderer<GanttCellLabelAnnotation>
{
    /// <summary>
    /// The label always keeps a minimum size of (30, 10) and is centered on both axes, whatever
    /// alignment the node would otherwise resolve.
    /// </summary>
    public static Element Render(ISyntaxNodePath path, GanttCellLabelAnnotation annotation,
        IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        var content = childRenderer.RenderToSingleChild();
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);

        return ChartLabelElement.Create(path)
            .WithMargin(margin)
            .WithMinSize(new Dratanor.Library.Geometry.Size(30, 10))
            .WithChild(content?.WithMargin(Thickness.Zero))
            .WithAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
    }
}
