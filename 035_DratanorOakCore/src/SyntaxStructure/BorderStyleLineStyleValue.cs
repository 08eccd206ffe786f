/*
 * Resolves the line style of one table border segment from the borders stored on the two cells
 * that share it. ResolveValue reads the annotation of the current syntax node. A horizontal
 * segment takes the bottom border of the cell above and the top border of the cell below, and a
 * vertical segment takes the right border of the west cell and the left border of the east cell.
 * When both neighbours define a style, StyleHelper's priority picks the winner. When neither does,
 * or the node is not a border, the chained resolver supplies the container's value.
 */
using System.Runtime.InteropServices;
using System.Collections.Immutable;
using Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Tables;
using Dratanor.Foundation.Results;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class BorderStyleLineStyleValue : ISyntaxPropertyValue<BorderLineStyle>
{
    /// <summary>
    /// Keyed by column and row key; a cell with no entry, or an entry without a border on the
    /// shared side, adds nothing.
    /// </summary>
    private readonly ImmutableDictionary<CellStructureKey, CellBorders> _cellBorders;

    public BorderStyleLineStyleValue(
        ImmutableDictionary<CellStructureKey, CellBorders> cellBorders)
    {
        _cellBorders = cellBorders;
    }

    /// <summary>
    /// Equal priorities keep the first argument, which both resolvers pass as the north or west
    /// side. Example: priorities 2 and 2 return first; 1 and 3 return second.
    /// </summary>
    private static BorderLineStyle ApplyTieBreakerCore(BorderLineStyle first, BorderLineStyle second)
    {
        var firstPriority = StyleHelper.GetPriorityFromStyle(first);
        var secondPriority = StyleHelper.GetPriorityFromStyle(second);
        return firstPriority < secondPriority ? second : first;
    }

    /// <summary>
    /// A style set on only one neighbour passes through unchanged; null comes back only when both
    /// sides are null.
    /// </summary>
    private static BorderLineStyle? ApplyTieBreaker(
        BorderLineStyle? first,
        BorderLineStyle? second) =>
        (first, second) switch
        {
            (BorderLineStyle, null) => first,
            (null, BorderLineStyle) => second,
            (BorderLineStyle, BorderLineStyle) => ApplyTieBreakerCore(first!.Value, second!.Value),
            _ => null
        };

    /// <summary>
    /// A segment on the table's outer edge has no north or south row key, so that lookup is skipped
    /// and only the other side counts.
    /// </summary>
    private BorderLineStyle? ResolveHorizontal(
        HorizontalBorderSyntaxAnnotation annotation)
    {
        BorderLineStyle? northStyle = null;
        if (annotation.NorthRowKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.ColumnKey, annotation.NorthRowKey.Value),
                out var northCell))
        {
            if (northCell.Bottom is { } bottom)
            {
                northStyle = bottom.LineStyle;
            }
        }

        BorderLineStyle? southStyle = null;
        if (annotation.SouthRowKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.ColumnKey, annotation.SouthRowKey.Value),
                out var southCell))
        {
            if (southCell.Top is { } top)
            {
                southStyle = top.LineStyle;
            }
        }

        return ApplyTieBreaker(northStyle, southStyle);
    }

    private BorderLineStyle? ResolveVertical(
        VerticalBorderSyntaxAnnotation annotation)
    {
        BorderLineStyle? westStyle = null;
        if (annotation.WestColumnKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.WestColumnKey.Value, annotation.RowKey),
                out var westCell))
        {
            if (westCell.Right is { } right)
            {
                westStyle = right.LineStyle;
            }
        }

        BorderLineStyle? eastStyle = null;
        if (annotation.EastColumnKey.HasValue &&
            _cellBorders.TryGetValue(
                new CellStructureKey(annotation.EastColumnKey.Value, annotation.RowKey),
                out var eastCell))
        {
            if (eastCell.Left is { } left)
            {
                eastStyle = left.LineStyle;
            }
        }

        return ApplyTieBreaker(westStyle, eastStyle);
    }

    public ITraceableValue<BorderLineStyle> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<BorderLineStyle> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // Any other annotation kind yields null, so the value comes from the container.
        var resolved = chainedProperty.Path.Current.Annotation switch
        {
            HorizontalBorderSyntaxAnnotation h => ResolveHorizontal(h),
            VerticalBorderSyntaxAnnotation v => ResolveVertical(v),
            _ => null,
        };

        // Null means neither neighbour defined this edge, so the inherited value from the chained
        // container is used.
        return resolved is { } value
            ? TraceableValue.Default(value)
            : chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
