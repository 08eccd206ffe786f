/*
 * Resolves the color of a visual grid line between table cells from per-cell logical borders keyed
 * by column and row. A horizontal line reads the bottom border of the cell above it and the top
 * border of the cell below it. A vertical line reads the right border of the cell to its west and
 * the left border of the cell to its east. When neither side supplies a color, or the node is not
 * a border line, the container's value is used.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Resolves visual grid line color from logical borders.
/// </summary>
public sealed class BorderStyleColorValue(ImmutableDictionary<CellStructureKey, Dratanor.Data.Infrastructure.Content.CellBorders> cellBorders) : ISyntaxPropertyValue<Color>
{
    private readonly ImmutableDictionary<CellStructureKey, Dratanor.Data.Infrastructure.Content.CellBorders> _cellBorders = cellBorders;

    private static Color? ApplyTieBreaker(Color? first, Color? second)
    {
        // The first side wins whenever it has a color, so north beats south and west beats east.
        // The second side is used only when the first is null.
        return first ?? second;
    }

    private Color? ResolveHorizontal(HorizontalBorderSyntaxAnnotation annotation)
    {
        Color? north = null;

        // A null row key or a cell absent from the dictionary leaves that side null.
        if (annotation.NorthRowKey is not null && _cellBorders.TryGetValue(new CellStructureKey(annotation.ColumnKey, annotation.NorthRowKey.Value), out Dratanor.Data.Infrastructure.Content.CellBorders? cellBorders))
        {
            Dratanor.Data.Infrastructure.Content.BorderStyle? style = cellBorders.Bottom;

            if (style is not null)
            {
                north = style.Color;
            }
        }

        Color? south = null;

        if (annotation.SouthRowKey is not null && _cellBorders.TryGetValue(new CellStructureKey(annotation.ColumnKey, annotation.SouthRowKey.Value), out Dratanor.Data.Infrastructure.Content.CellBorders? cellBorders2))
        {
            // This is the top border of the cell below, which meets the line from the other side.
            Dratanor.Data.Infrastructure.Content.BorderStyle? style = cellBorders2.Top;

            if (style is not null)
            {
                south = style.Color;
            }
        }

        return ApplyTieBreaker(north, south);
    }

    private Color? ResolveVertical(VerticalBorderSyntaxAnnotation annotation)
    {
        Color? west = null;

        // This mirrors the horizontal case: the west cell contributes its Right border and the
        // east cell its Left border.
        if (annotation.WestColumnKey is not null && _cellBorders.TryGetValue(new CellStructureKey(annotation.WestColumnKey.Value, annotation.RowKey), out Dratanor.Data.Infrastructure.Content.CellBorders? cellBorders))
        {
            Dratanor.Data.Infrastructure.Content.BorderStyle? style = cellBorders.Right;

            if (style is not null)
            {
                west = style.Color;
            }
        }

        Color? east = null;

        if (annotation.EastColumnKey is not null && _cellBorders.TryGetValue(new CellStructureKey(annotation.EastColumnKey.Value, annotation.RowKey), out Dratanor.Data.Infrastructure.Content.CellBorders? cellBorders2))
        {
            Dratanor.Data.Infrastructure.Content.BorderStyle? style = cellBorders2.Left;

            if (style is not null)
            {
                east = style.Color;
            }
        }

        return ApplyTieBreaker(west, east);
    }

    public ITraceableValue<Color> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // Only the current node's annotation is inspected, and any other annotation type gives
        // null.
        Color? color = chainedProperty.Path.Current.Annotation switch
        {
            HorizontalBorderSyntaxAnnotation annotation => ResolveHorizontal(annotation),
            VerticalBorderSyntaxAnnotation annotation => ResolveVertical(annotation),
            _ => default(Color?)
        };

        if (color.HasValue)
        {
            return TraceableValue.Default(color.Value);
        }
        else
        {
            // It falls back to the container's resolved value rather than a fixed color.
            return chainedProperty.ResolveContainer(ambientContext, calculations);
        }
    }
}
